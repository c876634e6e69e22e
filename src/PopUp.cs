// DamagePopup images; air-versus-air fights show the escort/intercept image.
public enum PopUp
{
	Suppression = DamagePopup.EscortIntercept
}
