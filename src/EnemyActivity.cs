// What EnemySendMessage makes an enemy do, matched by name.
public enum EnemyActivity { Jump, Throw }
