// Step sound sets by surface.
public enum SoundSetName { def, metal, stone, sand, wood }
