namespace Selrinor.Clients.Core.Services
{
    // CGI command responses reported by the firmware during OTA updates
    public enum CgiOtaResponseStatus
    {
        /// <summary>
        /// Values are the status bytes the firmware sends, so they must not be renumbered. Only
        /// 0x00 means success. A byte above 0x0c still casts but matches no named member.
        /// </summary>
        SUCCESSFUL = 0x00,			        //!< response is sent for a previously received packet
        INVALID_REQUEST = 0x01,		        //!< response is sent if a packet cannot be executed
        INVALID_PRODUCT_ID = 0x02,	        //!< response is sent for CGI_SET_PRODUCT_ID
        INVALID_ACK_RANGE = 0x03,	        //!< response is sent for CGI_SET_ACK_RANGE
        UNSUPPORTED_HEADER_VERSION = 0x04, //!< response is sent for CGI_SET_HEADER
        INVALID_SEQUENCE_NUM = 0x05,       //!< response is sent for CGI_VALIDATE
        TRANSFER_TIMEOUT = 0x06,           //!< response is sent for CGI_VALIDATE
        INVALID_ENCRYPTED_CHECKSUM = 0x07, //!< response is sent for CGI_VALIDATE
        INVALID_DECRYPTED_CHECKSUM = 0x08, //!< response is sent for CGI_VALIDATE
        INVALID_IMAGE_LENGTH = 0x09,       //!< response is sent for CGI_VALIDATE
        BAD_NVM_SECTOR_ERASE = 0x0a,       //!< response is sent for CGI_VALIDATE
        BAD_NVM_IMAGE_BLOCK_WRITE = 0x0b,  //!< response is sent for CGI_VALIDATE
        VALIDATION_FAILURE = 0x0c	       //!< response is sent for CGI_VALIDATE
    }
}
