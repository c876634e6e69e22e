// MissionImage values (mission + 1), as the air branch of Combat tests them with literals.
public enum ButtonMissionFlag
{
	Attack = 1,
	LandStrike = 2,
	AirfieldStrike = 3,
	StratBomb = 4
}
