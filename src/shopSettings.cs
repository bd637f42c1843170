using ProtoBuf;

/// <summary>
/// The shop's sale period, as date-time text; empty when there is none.
/// </summary>
[ProtoContract]
public class shopSettings
{
    [ProtoMember(1)] public string saleBegin;
    [ProtoMember(2)] public string saleOver;
}
