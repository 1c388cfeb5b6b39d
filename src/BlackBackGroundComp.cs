/// <summary>
/// The dim background behind a dialog; UIController puts it one depth below the open dialog.
/// </summary>
public class BlackBackGroundComp : UIDepth
{
}
