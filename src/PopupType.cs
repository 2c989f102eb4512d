// Popups; Popup.createPopup loads the view "Popup/Popup<name>".
public enum PopupType { Achievement, AchievementList, Bonuses, BuyCrystal, Dressed, LeaderBoard, Message, Pause, Prize, Progress, Snapshot, Store, Win, YesNo, ContentLoad, BuyLoc }
