// Values of Kind.GarrisonType[kind] (editor range 0..GarrisonTextLand.Length - 1), in the order of
// Unit.IsG_/IsGD_/IsA_/IsD_/IsHQ_Garrison: 0 Land (G), 1 Both (G and D), 2 Attack (A, armor: Campaign
// starts its tech search at the second category), 3 Defense (D), 4 HQ. Kind.GarrisonTextLand follows it.
public enum GarrisonType
{
	Land = 0,
	Both = 1,
	Attack = 2,
	Defense = 3,
	HQ = 4
}
