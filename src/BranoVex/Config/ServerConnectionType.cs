namespace BranoVex.Config
{
    public enum ServerConnectionType
    {
        None,
        LOCAL_TEST,
        DEV,
        QA,
        STAGE_USA_EAST,
        STAGE_USA_WEST,
        STAGE_EU_WEST,
        STAGE_EU_CENTRAL,
        STAGE_AP_SOUTHEAST,
        PROD,
        PROD_USA_EAST,
        PROD_USA_WEST,
        PROD_EU_WEST,
        PROD_EU_CENTRAL,
        PROD_AP_SOUTHEAST,
        PROD_MUMBAI
    }
}
