// What UIRecommnedGun recommends.
public enum TypeRecommend
{
    SHIP
}
