public enum RatioType
{
    SIXTEEN_BY_NINE,
    SIXTEEN_BY_TEN,
    FOUR_BY_THREE
}
