// MissionImage values (mission + 1), as Combat tests them.
public enum ButtonMissionFlag
{
	Attack = 1,
	LandStrike = 2,
	AirfieldStrike = 3,
	StratBomb = 4
}
