/*
 * Header naming the target group, interface, method and signature of one call.
 */
using System;

namespace Ri.Rpc.Managed.Internal;

public class CallMethodRequest {
    public Guid GroupId { get; set; }

    public Guid InterfaceId { get; set; }

    public int MethodId { get; set; }

    public int Signature { get; set; }
}
