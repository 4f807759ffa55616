namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result code of a command: the result byte of a response frame (offset 4) and the
    /// value a parser reports under <see cref="CommandResponseDesc.CMD_RESPONSE_CODE"/>.
    /// </summary>
    public enum CommandResponseCode
    {
        /// <summary>Result byte 0: command done, data follows.</summary>
        SUCCESS = 0,

        /// <summary>Result byte 0: command done, data follows.</summary>
        Success = 0,

        /// <summary>Result byte 0: command done, data follows.</summary>
        CMD_SUCCESS = 0,

        /// <summary>Result byte 0: no error, data follows.</summary>
        NONE = 0,

        /// <summary>Result byte 0: request done or accepted.</summary>
        SUCCESS_OR_REQUEST_ACCEPTED = 0,

        /// <summary>Result byte 1: request accepted, result to be fetched after the reported wait cycles.</summary>
        BUSY = 1,

        ACK,
        OK,
        NO_ERROR,
        COMMAND_SUCCESS,
        ACTION_COMPLETED,
        PROCESS_COMPLETE,
        PROCESS_INPROGRESS,
        Pending,
        RETRY_REQUIRED,
        COMMAND_ERROR,
        FAILURE,
        GENERAL_ERROR,
        SOFTWARE_ERR,
        PARSING_ERROR,
        CRC,
        CHECKSUM_FAILED,
        CMD_APDU_CRC_ERR,
        CMD_APDU_FORMAT_ERR,
        EXCEPTION,
        Exception,
        ERR_EXCEPTION_OCCURED,
        Indeterminate,
        Invalid,
        Undefined,
        UnidentifiedResponse
    }
}
