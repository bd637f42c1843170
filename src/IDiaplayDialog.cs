/// <summary>
/// A dialog that DialogLogic may show: NeedShow tells whether it is due, Show shows it.
/// </summary>
public interface IDiaplayDialog
{
    bool NeedShow();

    bool Show();
}
