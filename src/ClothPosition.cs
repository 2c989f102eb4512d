// Where a cloth part is worn.
public enum ClothPosition { Head, Hair, Eyes, Body, Legs, Shoes, Arms }
