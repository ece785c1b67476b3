// The sale packs; the value is the pack's index in the shop (ItemSale).
public enum SalePackType
{
	OfferPack = 0,
	DroneTicket = 4,
	FlowShip = 5,
	LaserShip = 6,
	ArrangeShip = 7,
	ThroughShip = 8,
	LegendaryPack = 9,
	MillionairePack = 10,
	X2InappCrystal = 12,
	PirateKing = 13,
	Terminator = 16
}
