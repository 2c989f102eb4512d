// On or off, for SwitchComponentActivity.
public enum Activity { enable, disable }
