namespace EatMe.Character {
    public enum FoodType {
        None,
        Algea,
        Fish,
        Poop,
        Coin,
        Myself,
        SelfSplitted
    }
}
