/*
 * Outcome codes carried in call responses and thrown exceptions, sent as unsigned integers.
 */
namespace Ri.Rpc.Managed;

public enum RpcErrorCode : int {
    Success = 0,
    InvalidGroupId = 101,
    InvalidMethodId = 102,
    RemoteException = 103,
    OrphanProxy = 104,
    InvalidData = 105,
    InvalidMethodSignature = 106
}
