/*
 * Groups the app's fixed values as constants in nested static classes: message tag bytes, switch
 * state bytes, route bytes, service and characteristic identifier strings, progress step indexes,
 * a property key and display state names. Nothing here runs, so these values only matter where
 * other code reads them.
 */
using System;
using System.Dynamic;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Helpers
{
    public static class Constants
    {
        public const int NUMBER_OF_STEPS = 4;

        public static class RealmSchema
        {
            /// <summary>
            /// Schema version number for Realm, which expects it to be raised whenever the shape of
            /// stored objects changes.
            /// </summary>
            public const int Version = 8;
        }

        public static class MessageTags
        {
            public const byte
                CONNECTION_CONFIRMATION = 0,
                BLE_ACTIVATE = 1,
                DIP_INFO = 2,
                SYSTEM_STATUS = 3,
                SYS_REV = 4;
        }

        public static class SwitchStates
        {
            public static class Binary
            {
                public const byte
                    Off = 0x00,
                    On = 0x01;
            }

            public static class Ternary
            {
                /// <summary>
                /// Every ternary value has the high bit 0x80 set, so a ternary Off (0x80) never
                /// equals a binary Off (0x00), and that bit tells the two kinds of state byte
                /// apart.
                /// </summary>
                public const byte
                    Off = 0x80,
                    Plus = 0x81,
                    Minus = 0x82;
            }
        }

        /// <summary>
        /// Picks which of the two SwitchStates tables applies: Binary uses 0x00 and 0x01, Ternary
        /// uses 0x80 to 0x82.
        /// </summary>
        public enum SwitchTypes
        {
            Binary = 0,
            Ternary = 1
        }

        public static class PropertyKeys {
            
            public const string OTA_FILEPATH = "ota_file_path";
                        
        }

        public static class DebugLevel
        {
            public const int Level = 2;
        }

        public static class Routes
        {
            public const byte
                SMARTPHONE = 0x02,
                BTLTE_GATEWAY = 0x13,
                PIC = 0x03;
        }

        public static class Services
        {
            public const string
                OTA_PRIMARY_SERVICE = "fef0",
                DIP_SWITCH_SERVICE = "FFF0";
        }

        public static class Characteristics
        {
            public const string
                Message = "a1e5xxxx-40ed-4323-8267-4800-fd3b75bd",
                OTAU_Write_Image = "fef1",
                OTAU_Write_Command = "fef3",
                OTAU_Notify = "fef2",
                Peripheral_Firmware_Version = "fef4",
                Peripheral_Connect = "fef8",
                Dip_switch_write = "fff1",
                suicide_switch_write = "fef7";
        }

        public static class ProgressSteps
        {
            /// <summary>
            /// Step indexes are zero based: Step1 is 0 and Step5 is 4, and StepCompleted is one
            /// past the last step at 5.
            /// </summary>
            public const int
                Step1 = 0,
                Step2 = 1,
                Step3 = 2,
                Step4 = 3,
                Step5 = 4,
                StepCompleted = 5;
        }

        public static class CircleStates
        {
            public static string
                Normal = "normal",
                Selected = "selected",
                Done = "done";
        }
    }
}
