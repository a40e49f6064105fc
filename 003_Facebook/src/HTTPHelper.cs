// overallinterface.TestInternetFailed's result as ServerConnector reads it: 0 good reply, 1 failed reply, 2 nothing to do.
public enum HTTPHelper
{
	GOOD = 0,
	WARNING = 1,
	ERROR = 2
}
