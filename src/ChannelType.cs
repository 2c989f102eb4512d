// Sound channels.
public enum ChannelType { Default, Ambience, Support }
