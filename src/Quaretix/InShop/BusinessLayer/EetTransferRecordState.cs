/*
 * Defines EET transfer record states: positive progress codes, SUCCESS at 100, and negative codes
 * for failure, timeout, denial and cancellation. The extra names include four aliases and new
 * codes 3 to 9. Enum.ToString on an aliased value may return either name.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public enum EetTransferRecordState
    {
        UNKNOWN = 0,
        INSERTED = 1,
        WAITING = 2,
        SUCCESS = 100,
        CREATION_FAILED = -1,
        CALL_FAILED = -2,
        INVALID_RESULT = -3,
        RESULT_MISMATCH = -4,
        CALL_TIMEOUT = -10,
        REQUEST_DENIED = -100,
        CANCELLED = -200,
        // names the EET transfers codebook shows; the first four are the states above
        Stored = INSERTED,
        WaitingForSending = WAITING,
        Sent = SUCCESS,
        SendingFailed = CALL_FAILED,
        WaitingForSendingAtFirstPosibleTime = 3,
        WaitingForSendingBeforeLastPossibleTime = 4,
        WaitingForSendingAfterCancelled = 5,
        WaitingForSendingBeforCancel = 6,
        Security = 7,
        Processing = 8,
        Processed = 9,
    }
}
