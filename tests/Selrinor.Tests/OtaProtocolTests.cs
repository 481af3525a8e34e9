/*
 * Checks the byte frames the OTA update code builds and parses by calling its static helpers and
 * comparing exact byte arrays. Control requests start with an opcode byte. Image blocks carry an
 * opcode, a three-byte sequence field with the low byte first, and sixteen data bytes. Responses
 * are read for a status, a resync number and a throttle flag. The product ID and platform are
 * process-wide, so the test that changes them restores them in a finally block.
 */
using System;
using System.Linq;
using Selrinor.Clients.Core.Models;
using Selrinor.Clients.Core.Services;
using Xunit;

namespace Selrinor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters because the product ID
    /// and platform are shared static state.
    /// </summary>
    [Collection("App")]
    public class OtaProtocolTests
    {
        /// <summary>
        /// Sixteen distinct bytes 0xA0 to 0xAF, the one length the image helpers accept; distinct
        /// values expose any shift or reordering in the frame.
        /// </summary>
        static readonly byte[] Block = Enumerable.Range(0xA0, 16).Select(b => (byte)b).ToArray();

        public OtaProtocolTests()
        {
            TestEnvironment.EnsureStarted();
        }

        [Fact]
        public void ControlRequestsCarryOpcodeProductAndPlatform()
        {
            // ToArray copies the current ID so the finally block can put it back after
            // SetProductID overwrites it.
            var productId = CgiCommonOtaUpdate.ProductID.ToArray();
            try
            {
                // Expected upgrade request: opcode 0x01, the two product bytes in the order
                // passed, then two platform bytes.
                CgiCommonOtaUpdate.SetProductID(0x12, 0x34);
                // The platform is Android (00 01) until set.
                Assert.Equal(new byte[] { 0x01, 0x12, 0x34, 0x00, 0x01 }, UpgradeRequest.getUpgradeRequestBytes());
                CgiCommonOtaUpdate.SetClientPlatform(ClientType.IOS);
                Assert.Equal(new byte[] { 0x01, 0x12, 0x34, 0x00, 0x00 }, UpgradeRequest.getUpgradeRequestBytes());

                // These requests carry no product or platform bytes, only the opcode and two zero
                // bytes.
                Assert.Equal(new byte[] { 0x07, 0x00, 0x00 }, TransferComplete.getTransferCompleteRequestBytes());
                Assert.Equal(new byte[] { 0x0A, 0x00, 0x00 }, CommunicationUpdate.getCommunicationUpdateRequestBytes());
            }
            finally
            {
                // Process-wide state the app's own OTA reads.
                CgiCommonOtaUpdate.SetProductID(productId[0], productId[1]);
                CgiCommonOtaUpdate.SetClientPlatform(ClientType.ANDROID);
            }
        }

        /// <summary>
        /// 258 is 0x0102, so the frame holds 0x02 then 0x01; 0xFFFF is the largest accepted
        /// sequence, and the third byte is zero in each case.
        /// </summary>
        [Theory]
        [InlineData(1, new byte[] { 0x01, 0x00, 0x00 })]
        [InlineData(258, new byte[] { 0x02, 0x01, 0x00 })]
        [InlineData(0xFFFF, new byte[] { 0xFF, 0xFF, 0x00 })]
        public void ImageBlocksCarrySequenceLowByteFirstAndSixteenBytes(int sequence, byte[] sequenceBytes)
        {
            var image = ImageBlock.getImageBlockBytes(sequence, Block);
            // A normal block starts with 0x03 and a resync block with 0x05; both are 20 bytes
            // long.
            Assert.Equal(new byte[] { 0x03 }.Concat(sequenceBytes).Concat(Block), image);
            Assert.Equal(new byte[] { 0x05 }.Concat(sequenceBytes).Concat(Block), ImageBlock.getReSyncImageBlockBytes(sequence, Block));
            // Parsing the built frame must return the input, so building and parsing agree on byte
            // order.
            Assert.Equal(sequence, ImageBlock.getSequenceNumberFromImageBlock(image));
        }

        [Fact]
        public void ImageBlocksRefuseBadSequenceOrUnpaddedBlock()
        {
            // A last chunk shorter than 16 bytes must be padded (0xFF) before it is sent.
            var shortBlock = new byte[] { 0x01, 0x02, 0x03 };
            var padded = shortBlock.Concat(Enumerable.Repeat((byte)0xFF, 13)).ToArray();
            // Any block length but sixteen yields null: three bytes here, seventeen two lines
            // down.
            Assert.Null(ImageBlock.getImageBlockBytes(3, shortBlock));
            Assert.Equal(new byte[] { 0x03, 0x03, 0x00, 0x00 }.Concat(padded), ImageBlock.getImageBlockBytes(3, padded));
            Assert.Null(ImageBlock.getImageBlockBytes(3, Block.Concat(new byte[] { 0 }).ToArray()));
            // Sequences outside 1 to 0xFFFF give null for normal and resync blocks alike.
            Assert.Null(ImageBlock.getImageBlockBytes(0, Block));
            Assert.Null(ImageBlock.getImageBlockBytes(0x10000, Block));
            Assert.Null(ImageBlock.getReSyncImageBlockBytes(0, Block));
            Assert.Null(ImageBlock.getReSyncImageBlockBytes(0x10000, Block));
            Assert.Null(ImageBlock.getReSyncImageBlockBytes(3, shortBlock));
            // An empty frame reads as sequence zero instead of throwing.
            Assert.Equal(0, ImageBlock.getSequenceNumberFromImageBlock(new byte[0]));
        }

        /// <summary>
        /// The first byte varies and does not matter. Codes 0x00 to 0x0C map to the listed
        /// statuses, while the unknown 0x0D falls back to INVALID_REQUEST. A four-byte response
        /// also gives INVALID_REQUEST, even with 0x00.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0x02, 0x00, 0, 0, 0 }, CgiOtaResponseStatus.SUCCESSFUL)]
        [InlineData(new byte[] { 0x02, 0x01, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_REQUEST)]
        [InlineData(new byte[] { 0x02, 0x02, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_PRODUCT_ID)]
        [InlineData(new byte[] { 0x04, 0x03, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_ACK_RANGE)]
        [InlineData(new byte[] { 0x02, 0x04, 0, 0, 0 }, CgiOtaResponseStatus.UNSUPPORTED_HEADER_VERSION)]
        [InlineData(new byte[] { 0x04, 0x05, 2, 1, 0, 0 }, CgiOtaResponseStatus.INVALID_SEQUENCE_NUM)]
        [InlineData(new byte[] { 0x04, 0x06, 0, 0, 0 }, CgiOtaResponseStatus.TRANSFER_TIMEOUT)]
        [InlineData(new byte[] { 0x08, 0x07, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_ENCRYPTED_CHECKSUM)]
        [InlineData(new byte[] { 0x08, 0x08, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_DECRYPTED_CHECKSUM)]
        [InlineData(new byte[] { 0x08, 0x09, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_IMAGE_LENGTH)]
        [InlineData(new byte[] { 0x08, 0x0A, 0, 0, 0 }, CgiOtaResponseStatus.BAD_NVM_SECTOR_ERASE)]
        [InlineData(new byte[] { 0x08, 0x0B, 0, 0, 0 }, CgiOtaResponseStatus.BAD_NVM_IMAGE_BLOCK_WRITE)]
        [InlineData(new byte[] { 0x08, 0x0C, 0, 0, 0 }, CgiOtaResponseStatus.VALIDATION_FAILURE)]
        [InlineData(new byte[] { 0x08, 0x0D, 0, 0, 0 }, CgiOtaResponseStatus.INVALID_REQUEST)]
        [InlineData(new byte[] { 0x02, 0x00, 0, 0 }, CgiOtaResponseStatus.INVALID_REQUEST)]
        public void ResponseStatusComesFromSecondByteOfFiveOrMore(byte[] response, CgiOtaResponseStatus expected)
        {
            Assert.Equal(expected, CgiCommonOtaUpdate.getCgiOtaStatus(response));
        }

        [Fact]
        public void ResponsesGiveResyncSequenceAndThrottle()
        {
            // Bytes 2 to 4, low first: 02 01 00 gives 258 and 01 02 03 gives 0x030201; a five-byte
            // response is too short and gives 0.
            Assert.Equal(258, ImageBlock.getReSyncPacketNumberResponse(new byte[] { 0x04, 0x05, 0x02, 0x01, 0x00, 0x00 }));
            Assert.Equal(0x030201, ImageBlock.getReSyncPacketNumberResponse(new byte[] { 0x06, 0x05, 0x01, 0x02, 0x03, 0x00 }));
            Assert.Equal(0, ImageBlock.getReSyncPacketNumberResponse(new byte[] { 0x04, 0x05, 0x02, 0x01, 0x00 }));

            // Byte 5 nonzero means throttled; zero, or no byte 5 at all, means not throttled.
            Assert.True(ImageBlock.getThrottleResponse(new byte[] { 0x04, 0x00, 0x01, 0x00, 0x00, 0x01 }));
            Assert.False(ImageBlock.getThrottleResponse(new byte[] { 0x04, 0x00, 0x01, 0x00, 0x00, 0x00 }));
            Assert.False(ImageBlock.getThrottleResponse(new byte[] { 0x04, 0x00, 0x01, 0x00, 0x00 }));
        }

        /// <summary>
        /// In both frames the first byte is the first constructor argument and the second is 0x02,
        /// whatever the second argument is.
        /// </summary>
        [Fact]
        public void BleMessageFramesRouteSenderLengthAndPayload()
        {
            // The DIP frame the app writes to fff1: 13 02 <count> <values...>.
            Assert.Equal(new byte[] { 0x13, 0x02, 0x04, 0x01, 0x00, 0x80, 0x82 }, new BleMessage(19, 2, new byte[] { 0x01, 0x00, 0x80, 0x82 }).GetData());
            // The message tag is not sent.
            Assert.Equal(new byte[] { 0x05, 0x02, 0x00 }, new BleMessage(5, 99, new byte[0]).GetData());
            // The length byte wraps above 255: 300 bytes give 0x2C.
            var frame = new BleMessage(19, 2, new byte[300]).GetData();
            // 303 is three header bytes plus the whole payload; only the length byte wraps, 300
            // mod 256 = 44 = 0x2C.
            Assert.Equal(303, frame.Length);
            Assert.Equal(0x2C, frame[2]);
        }
    }
}
