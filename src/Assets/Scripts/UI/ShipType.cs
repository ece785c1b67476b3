// The ships, by their number (1 to 10, as the "SpaceshipNew" + n keys count them); NoThing when there is none.
public enum ShipType
{
    NoThing = 0,
    Spaceship1 = 1,
    Spaceship2 = 2,
    Spaceship3 = 3,
    Spaceship4 = 4,
    Spaceship5 = 5,
    Spaceship6 = 6,
    Spaceship7 = 7,
    Spaceship8 = 8,
    Spaceship9 = 9,
    Spaceship10 = 10
}
