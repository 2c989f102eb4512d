// Colours of UICollectEffect.
public enum EffetColorType { Crystal, Life, Checkpoint, SlowMo }
