/*
 * Header carrying a call's outcome code and, for errors, a message.
 */
namespace Ri.Rpc.Managed.Internal;

public class CallMethodResponse {
    public RpcErrorCode ErrorCode { get; set; }

    public string ErrorText { get; set; }
}
