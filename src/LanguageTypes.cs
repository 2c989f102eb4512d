// Languages; the name goes to the server as devLang.
public enum LanguageTypes { ru }
