/*
 * Builds and parses the byte messages of an over-the-air firmware update exchange.
 * CgiCommonOtaUpdate holds the message tag bytes and the static identity arrays that the request
 * builders read at call time. SetProductID and SetClientPlatform must therefore run before an
 * upgrade request is built if it is to carry anything but the defaults. ImageBlock frames 16-byte
 * image chunks with a 3-byte sequence number, and reads sequence numbers, resync positions and a
 * throttle flag back out of device replies. The remaining classes build fixed-length requests for
 * transfer completion and connection.
 */
using System;
namespace Selrinor.Clients.Core.Services
{
    //Client defined platform type
    public static class CgiCommonOtaUpdate
    {
       

        #region protocol message types
        /// <summary>
        /// Each tag is the first byte of the message it names; getCgiOtaStatus skips it and reads
        /// the status from the second byte.
        /// </summary>
        public const Byte CGI_OTAU_COMMS_UPGRADE_REQUEST = 0x01;
        public const Byte CGI_OTAU_COMMS_UPGRADE_RESPONSE = 0x02;
        public const Byte CGI_OTAU_COMMS_IMAGE_BLOCK_REQUEST = 0x03;
        public const Byte CGI_OTAU_COMMS_IMAGE_BLOCK_RESPONSE = 0x04;
        public const Byte CGI_OTAU_COMMS_IMAGE_BLOCK_RESYNC_REQUEST_MSG = 0x05;
        public const Byte CGI_OTAU_COMMS_IMAGE_BLOCK_RESYNC_RESPONSE_MSG = 0x06;
        public const Byte CGI_OTAU_COMMS_TRANSFERED_COMPLETE_REQUEST_MSG = 0x07;
        public const Byte CGI_OTAU_COMMS_TRANSFERED_COMPLETE_RESPONSE_MSG = 0x08;
        public const Byte CGI_OTAU_COMMS_KEEP_ALIVE_RESPONSE_MSG = 0x09;
        public const Byte CGI_OTAU_COMMS_CONNECT_REQUEST_MSG = 0x0A;
        public const Byte CGI_OTAU_COMMS_CONNECT_RESPONSE_MSG = 0x0B;
        #endregion

        #region Variables
        /// <summary>
        /// All zero until SetProductID writes both bytes. The arrays are shared static state, so a
        /// change affects every request built afterwards.
        /// </summary>
        public static Byte[] ProductID = new Byte[2];//Product ID = 0
        public static Byte[] ClientPlatform = new Byte[] { 0x00 ,0x01 }; // Smartphone = 1
        public static Byte[] DeviceID = new byte[2];

        public static void SetProductID(byte b0 , byte b1)
        {
            ProductID[0] = b0;
            ProductID[1] = b1;
        }

        /// <summary>
        /// The high byte is always 0x00 and the enum value goes in the low byte; the cast keeps
        /// only the lowest 8 bits of larger values.
        /// </summary>
        public static void SetClientPlatform(ClientType c)
        {
            ClientPlatform[0] = 0x00;
            ClientPlatform[1] = (byte) c;
        }

        #endregion


        /// <summary>
        /// Replies shorter than five bytes and status codes outside the mapped set both return
        /// INVALID_REQUEST, the same result as an explicit 0x01. For example, { 0x02, 0x09, 0, 0, 0
        /// } yields INVALID_IMAGE_LENGTH.
        /// </summary>
        public static CgiOtaResponseStatus getCgiOtaStatus(Byte[] theResponse)
        {

            CgiOtaResponseStatus returnStatus = CgiOtaResponseStatus.INVALID_REQUEST;

            if (theResponse.Length >= 5)
            {
                Byte status = theResponse[1];
                if (status == 0x00)
                {
                    returnStatus = CgiOtaResponseStatus.SUCCESSFUL;
                }
                else if (status == 0x01)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_REQUEST;
                }
                else if (status == 0x02)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_PRODUCT_ID;
                }
                else if (status == 0x03)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_ACK_RANGE;
                }
                else if (status == 0x04)
                {
                    returnStatus = CgiOtaResponseStatus.UNSUPPORTED_HEADER_VERSION;
                }
                else if (status == 0x05)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_SEQUENCE_NUM;
                }
                else if (status == 0x07)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_ENCRYPTED_CHECKSUM;
                }
                else if (status == 0x06)
                {
                    returnStatus = CgiOtaResponseStatus.TRANSFER_TIMEOUT;
                }
                else if (status == 0x08)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_DECRYPTED_CHECKSUM;
                }
                else if (status == 0x09)
                {
                    returnStatus = CgiOtaResponseStatus.INVALID_IMAGE_LENGTH;
                }
                else if (status == 0x0a)
                {
                    returnStatus = CgiOtaResponseStatus.BAD_NVM_SECTOR_ERASE;
                }
                else if (status == 0x0b)
                {
                    returnStatus = CgiOtaResponseStatus.BAD_NVM_IMAGE_BLOCK_WRITE;
                }
                else if (status == 0x0c)
                {
                    returnStatus = CgiOtaResponseStatus.VALIDATION_FAILURE;
                }


            }

            return returnStatus;
        }
    }

    public static class UpgradeRequest
    {
       
        /// <summary>
        /// Five bytes: tag, ProductID, then ClientPlatform. With product ID 0x12 0x34 and the
        /// default platform, the message is 01 12 34 00 01.
        /// </summary>
        public static Byte[] getUpgradeRequestBytes()
        {
            return new Byte[] {CgiCommonOtaUpdate.CGI_OTAU_COMMS_UPGRADE_REQUEST , //0x01
                                   CgiCommonOtaUpdate.ProductID[0], CgiCommonOtaUpdate.ProductID[1], // ProductID
                                   CgiCommonOtaUpdate.ClientPlatform[0], CgiCommonOtaUpdate.ClientPlatform[1] // Client Type
        
        };
        }
    }

    public static class ImageBlock
    {      

        /// <summary>
        /// Builds a 20-byte message from a sequence number in 1 to 0xFFFF and exactly 16 data
        /// bytes; any other input returns null, including sequence 0.
        /// </summary>
        public static Byte[] getImageBlockBytes(int theSequenceID, Byte[] theImageBlock)
        {
            if ((theSequenceID > 0 && theSequenceID < 0x10000) && theImageBlock.Length == 16)
            {
                // BitConverter uses the machine byte order, so on little-endian devices sequence
                // 0x0102 gives 02 01 00, lowest byte first. The range check keeps the third of
                // these bytes zero.
                Byte[] ba = System.BitConverter.GetBytes(theSequenceID);
                return new byte[] { CgiCommonOtaUpdate.CGI_OTAU_COMMS_IMAGE_BLOCK_REQUEST ,
                    ba[0], ba[1], ba[2],//Sequence
                    theImageBlock[0], theImageBlock[1], theImageBlock[2], theImageBlock[3],
                    theImageBlock[4], theImageBlock[5], theImageBlock[6], theImageBlock[7],
                    theImageBlock[8], theImageBlock[9], theImageBlock[10], theImageBlock[11],
                    theImageBlock[12], theImageBlock[13], theImageBlock[14], theImageBlock[15]};
            }
            return null;


        }

        /// <summary>
        /// Same layout and limits as getImageBlockBytes; only the tag differs.
        /// </summary>
        public static Byte[] getReSyncImageBlockBytes(int theSequenceID, Byte[] theImageBlock)
        {
            if ((theSequenceID > 0 && theSequenceID < 0x10000) && theImageBlock.Length == 16)
            {
                Byte[] ba = System.BitConverter.GetBytes(theSequenceID);
                return new byte[] { CgiCommonOtaUpdate.CGI_OTAU_COMMS_IMAGE_BLOCK_RESYNC_REQUEST_MSG,
                        ba[0], ba[1], ba[2],//Sequence
                        theImageBlock[0], theImageBlock[1], theImageBlock[2], theImageBlock[3],
                        theImageBlock[4], theImageBlock[5], theImageBlock[6], theImageBlock[7],
                        theImageBlock[8], theImageBlock[9], theImageBlock[10], theImageBlock[11],
                        theImageBlock[12], theImageBlock[13], theImageBlock[14], theImageBlock[15]};
            }
            return null;
        }


        /// <summary>
        /// Reverses the framing above by reading bytes 1 to 3 in machine byte order, so 02 01 00
        /// gives 0x0102 on little-endian devices. A non-empty array needs at least four bytes, and
        /// an empty one gives 0.
        /// </summary>
        public static int getSequenceNumberFromImageBlock(Byte[] theImageBlock)
        {
            if (theImageBlock.Length != 0)
            {
                Byte[] ba = { theImageBlock[1], theImageBlock[2], theImageBlock[3], 0x00 };
                return System.BitConverter.ToInt32(ba, 0);
            }
            else
            {
                return 0;
            }
        }




        /// <summary>
        /// Needs at least six bytes and reads the sequence number from bytes 2 to 4. A shorter
        /// reply gives 0, which getImageBlockBytes never accepts as a sequence number.
        /// </summary>
        public static int getReSyncPacketNumberResponse(Byte[] theResponse)
        {
            if (theResponse.Length > 5)
            {
                Byte[] ba = { theResponse[2], theResponse[3], theResponse[4], 0x00 };
                return System.BitConverter.ToInt32(ba, 0);
            }
            return 0;
        }

        /// <summary>
        /// Retrieve status from Device response to Image Block Request
        /// </summary>
        public static Boolean getThrottleResponse(Byte[] theResponse)
        {
            // Any nonzero byte at index 5 of a reply of six or more bytes counts as throttling;
            // shorter replies count as not throttled.
            if (theResponse.Length >= 6 && theResponse[5] != 0x00)
            {
                return true;
            }
            return false;
        }

        
    }

    public static class TransferComplete
    {
        /// <summary>
        /// Three bytes: the completion tag followed by both DeviceID bytes.
        /// </summary>
        public static Byte[] getTransferCompleteRequestBytes()
        {
            // Nothing assigns DeviceID, so it stays all zero.
            return new Byte[] { CgiCommonOtaUpdate.CGI_OTAU_COMMS_TRANSFERED_COMPLETE_REQUEST_MSG,CgiCommonOtaUpdate.DeviceID[0], CgiCommonOtaUpdate.DeviceID[1]};
        }
    }

    public static class CommunicationUpdate
    {
        public static Byte[] getCommunicationUpdateRequestBytes()
        {
            // Three bytes: the connect request tag and two zero bytes.
            return new Byte[] {CgiCommonOtaUpdate.CGI_OTAU_COMMS_CONNECT_REQUEST_MSG , 0x00, 0x00 } ;
        }
    }

}
