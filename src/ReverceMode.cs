// How ReverceTrig turns the player, matched by name.
public enum ReverceMode { Toggle, Forward, Backward }
