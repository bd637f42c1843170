/// <summary>
/// The modes; each name equals the catalogue's "type" string, which is parsed into it.
/// </summary>
public enum GameType
{
    UNKNOW,
    FLOW,
    TANGRAM,
    PLUMBER,
    ESCAPE,
    UNROLLBALL,
    BLOCKS,
    ONESTROKE,
    FILL,
    NUMBERLINK,
    BLENDOKU,
    DOTLINE,
    SUDOKU,
    KAMI
}
