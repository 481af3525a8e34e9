/*
 * Holds one outgoing write: its bytes, an image-packet flag and a sequence id.
 */
namespace Selrinor.Clients.Core.Models
{
    public class OutQueueMessage
    {
        public byte[] WriteByte { get; set; }
        public bool IsImageTxPacket { get; set; }
        public int SequenceId { get; set; }
    }
}
