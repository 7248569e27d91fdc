/// <summary>
/// Messages sent through MessageCenter.
/// </summary>
public enum Message
{
  NONE,
  DIALOGUE_OPEN,
  DIALOGUE_CLOSE,
}
