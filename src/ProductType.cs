// Kinds of store product: bonuses for crystals, crystal packs for money, skins and locations.
public enum ProductType { InnerConsumable, OuterConsumable, InnreNonConsumable }
