// Collect effects; UICollectEffect loads "Popup/UICollect<name>".
public enum CollectEffectType { CrystalCrystal, StarCrystal, ADSCrystal, CrystalLife, CrystalSlowMo, CrystalCheckpoint }
