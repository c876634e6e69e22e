// Country 0 is the inactive, nameless slot; real countries start at 1.
public enum CountryCode
{
	Dummy = 0
}
