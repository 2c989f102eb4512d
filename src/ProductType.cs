// Kinds of store product: bonuses for crystals, crystal packs for money, skins.
public enum ProductType { InnerConsumable, OuterConsumable, InnreNonConsumable }
