public enum CurrencyType
{
    COIN,
    COINS = COIN,
    CHIPS = COIN,
    DIAMOND,
    SHELLS = DIAMOND,
    CURRENCY_SHELLS = DIAMOND,
    REAL_MONEY,
    WON = REAL_MONEY
}
