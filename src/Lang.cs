// The type of Menu's unused lang field; the strings themselves are LanguageManager's.
public class Lang {
}
