// The results of overallinterface.TestInternetFailed: 0 the reply is good, 1 it failed, 2 leave the state as it is.
public enum INTERNETERRORS
{
	INTERNET_OK = 0,
	INTERNET_DOWN = 1,
	DONT_CHANGE_THE_STATE = 2
}
