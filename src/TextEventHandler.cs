/// <summary>
/// Signature for events passing a sender and a text string.
/// </summary>
public delegate void TextEventHandler(object sender, string text);
