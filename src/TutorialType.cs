// Tutorials; DB keeps each as done under the PlayerPrefs key "tutor_<name>".
public enum TutorialType { None, ADS, Achievements, BonusButton, MenuMain, Skin, Store, Swim, UseCheckpoint, UseSlowMo }
