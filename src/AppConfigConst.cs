/// <summary>
/// Signal name strings, most of them in pairs. A _REQUEST name sits beside a plain name for
/// starting a winning or a random deal, restarting, and waiting for config load, and OPENED and
/// CLOSED names pair up for settings, menu and gameplay. Extra cards, boost request, boost chance,
/// boost action, antiboost action and rate-us stand alone. Unlike the rest, the two config-load
/// values keep the SIGNAL_ prefix inside the string itself.
/// </summary>
public static class AppConfigConst {

	public const string SIGNAL_START_WINNING_REQUEST = "START_WINNING_REQUEST";
	public const string SIGNAL_START_WINNING = "START_WINNING";
	public const string SIGNAL_START_RANDOM_REQUEST = "START_RANDOM_REQUEST";
	public const string SIGNAL_START_RANDOM = "START_RANDOM";
	public const string SIGNAL_RESTART_REQUEST = "RESTART_REQUEST";
	public const string SIGNAL_RESTART = "RESTART";
	public const string SIGNAL_EXTRA_CARDS_REQUEST = "EXTRA_CARDS_REQUEST";
	public const string SIGNAL_BOOST_REQUEST = "BOOST_REQUEST";
	public const string SIGNAL_BOOST_CHANCE = "BOOST_CHANCE";
	public const string SIGNAL_BOOST_ACTION = "BOOST_ACTION";
	public const string SIGNAL_ANTIBOOST_ACTION = "ANTIBOOST_ACTION";

	public const string SIGNAL_WAITING_CONFIG_LOAD = "SIGNAL_WAITING_CONFIG_LOAD";
	public const string SIGNAL_WAITING_CONFIG_LOAD_REQUEST = "SIGNAL_WAITING_CONFIG_LOAD_REQUEST";


	public const string SIGNAL_RATE_US 				= "RATE_US";
	
	public const string SIGNAL_SETTINGS_OPENED 		= "SETTINGS_OPENED";
	public const string SIGNAL_SETTINGS_CLOSED 		= "SETTINGS_CLOSED";
	
	public const string SIGNAL_MENU_OPENED			= "MENU_OPENED";
	public const string SIGNAL_MENU_CLOSED			= "MENU_CLOSED";

	public const string SIGNAL_GAMEPLAY_OPENED		= "GAMEPLAY_OPENED";
	public const string SIGNAL_GAMEPLAY_CLOSED		= "GAMEPLAY_CLOSED";

}
