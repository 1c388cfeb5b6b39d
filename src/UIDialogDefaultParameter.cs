/// <summary>
/// An empty class with no members, so instances carry no data.
/// </summary>
public class UIDialogDefaultParameter
{
    
}
