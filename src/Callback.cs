/// <summary>
/// Signature for a handler that receives a yes-or-no answer and returns a bool.
/// </summary>
public delegate bool Callback(bool isYes);
