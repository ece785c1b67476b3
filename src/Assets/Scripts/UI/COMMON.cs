// Number constants the in-game UI compares and switches on (constants, so that they can be case labels).
public static class COMMON
{
    public const int INT_0 = 0;
    public const int INT_1 = 1;
    public const int INT_2 = 2;
    public const int INT_3 = 3;
    public const int INT_4 = 4;
    public const int INT_5 = 5;
    public const int INT_8 = 8;
    public const int INT_12 = 12;
    public const int INT_80 = 80;
    public const int INT_81 = 81;
    public const int INT_100 = 100;

    public const float FLOAT_1 = 1f;
    public const float FLOAT_2000 = 2000f;
}
