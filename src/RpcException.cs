/*
 * Exceptions for failed calls that keep the failing RpcErrorCode; the remote variant always
 * reports RemoteException with the remote text.
 */
using System;

namespace Ri.Rpc.Managed;

public class RpcException : Exception {
    public RpcException(RpcErrorCode error, string text) : base(text) {
        this.RpcErrorCode = error;
    }

    public RpcErrorCode RpcErrorCode { get; }
}

public class RpcRemoteException : RpcException {
    public RpcRemoteException(string text) : base(RpcErrorCode.RemoteException, text) {
    }
}
