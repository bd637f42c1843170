/// <summary>
/// The values a UI event carries; each event uses the fields it needs.
/// </summary>
public struct stUIEventParams
{
    public GameType gameType;
    public string str_gameType;
    public bool bool_param1;
    public int int_param1;
    public int int_param2;
    public long long_param1;
    public long long_param2;
    public float float_param1;
    public Pelvavik.enCoinChangeType enCoinChangeType;
    public CutoutConfig cutoutConfig_param1;
}
