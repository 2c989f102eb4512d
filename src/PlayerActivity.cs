// What the player may do; AuraManager.canI matches "can<name>".
public enum PlayerActivity { Run, Catch, Jump, JumpForward, JumpUp, JumpBackward, WallSmack }
