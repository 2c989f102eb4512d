// The player's voice sounds; a name is the clip name.
public enum PlayerEmotions { Jump, Fall, Landing, Relieve }
