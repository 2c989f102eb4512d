// Bonuses; a name is also a component class, a product id, a BonusInfo field and a prize id.
public enum BonusType { None, Life, SlowMo, Checkpoint, Magnet }
