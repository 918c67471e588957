// The mail boxes by their request names ("inbox", "outbox").
public enum MessageCacheType
{
	inbox,
	outbox
}
