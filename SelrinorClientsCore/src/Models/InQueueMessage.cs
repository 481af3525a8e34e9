/*
 * Carries one incoming item: a BLE characteristic, its raw bytes, a response status and a response
 * type byte.
 */
using Selrinor.Clients.Core.Services;
using Plugin.BLE.Abstractions.Contracts;

namespace Selrinor.Clients.Core.Models
{
    public class InQueueMessage
    {
        public ICharacteristic Characteristic { get; set; }
        public byte[] Data { get; set; }
        public CgiOtaResponseStatus Status { get; set; }
        public byte ResponseType { get; set; }
    }
}
