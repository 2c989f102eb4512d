// What a rewarded ad was watched for.
public enum ADSType { Unlock, AddCrystal }
