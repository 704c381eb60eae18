using System.Text;

/// <summary>
/// Options handed to native code as one flat JSON object built by toJSON.
/// </summary>
public class EventingOptions
{
    public enum ANALYTICS_SERVICE
    {
        UNKNOWN = -1,
        VELDARIX = 0,
        LOCALYTICS = 1,
        NUM_SERVICES = 2
    }

    public ANALYTICS_SERVICE serviceType { get; set; }

    // The sessionID we're going to use for this user this game.
    // FOR EVENTING ONLY!! OTHER SERVICES MUST HANDLE THIS DIFFERENTLY IF APPLICABLE
    public string sessionId       { get; set; }

    // Whether or not the service should run in debug mode. Generatlly relates to debug logging
    public bool debug             { get; set; }

    // the version of the app. Used to identify the version of the app that was running when the event occured
    public string appVersion      { get; set; }

    // the username of the user that played the game. Used to identify the user that played the game
    public string username        { get; set; }


	//EntitlementId
	public string entitlementId   { get; set; }

    // App key for localytics
    public string localyticsAppKey { get; set; }

    // Whether or not we're running localytics in debug mode
    public bool localyticsDebug { get; set; }


	public EventingOptions()
    {
        // Starts with no service chosen, so toJSON writes "UNKNOWN" and no service-specific keys
        // until serviceType is set. The string properties stay null.
        serviceType = ANALYTICS_SERVICE.UNKNOWN;
        debug = false;
        localyticsDebug = false;
    }

    /// <summary>
    /// NUM_SERVICES, or any value cast from outside the listed members, falls through to
    /// "ERROR_DEFAULT".
    /// </summary>
    public string getServiceTypeAsString()
    {
        switch (serviceType)
        {
            case ANALYTICS_SERVICE.UNKNOWN:
                return "UNKNOWN";
            case ANALYTICS_SERVICE.VELDARIX:
                return "VeldarixAnalytics";
            case ANALYTICS_SERVICE.LOCALYTICS:
                return "Localytics";
            default:
                break;
        }

        return "ERROR_DEFAULT";
    }

    // Escapes the quotes and backslashes of a string value so that it stays one JSON string
    private static string escapeJSON(string value)
    {
        // Null passes through as null, and StringBuilder.Append(null) adds nothing, so a null
        // field is written as "".
        return value == null ? null : value.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    // This function handles the marshalling of the service into a format the native code can read
    public string toJSON()
    {
        // Every pair but the last ends with a comma. entitlementId is written last without one, so
        // it must stay last. Example with only debug set and the strings null:
        // {"serviceType":"UNKNOWN","debug":"true","appVersion":"","username":"","entitlementId":""}.
        StringBuilder builder = new StringBuilder();

        builder.Append("{");

        // Localytics params
        if (serviceType == ANALYTICS_SERVICE.LOCALYTICS)
        {
            builder.Append("\"localyticsAppKey\"");
            builder.Append(":");
            builder.Append("\"");
            builder.Append(escapeJSON(localyticsAppKey));
            builder.Append("\"");
            builder.Append(",");

            builder.Append("\"localyticsDebug\"");
            builder.Append(":");
            builder.Append("\"");
            // Booleans are written as the quoted strings "true" and "false", not as JSON literals.
            builder.Append(localyticsDebug ? "true" : "false");
            builder.Append("\"");
            builder.Append(",");
        }
        // Veldarix params
        else if (serviceType == ANALYTICS_SERVICE.VELDARIX)
        {
            // there are none
        }


        // General params
        builder.Append("\"serviceType\"");
        builder.Append(":");
        builder.Append("\"");
        builder.Append(getServiceTypeAsString());
        builder.Append("\"");
        builder.Append(",");

        // Enable session ID override
        if (sessionId != null)
        {
            // The key is left out entirely when sessionId is null. An empty string is still
            // written.
            builder.Append("\"sessionId\"");
            builder.Append(":");
            builder.Append("\"");
            builder.Append(escapeJSON(sessionId));
            builder.Append("\"");
            builder.Append(",");
        }

        builder.Append("\"debug\"");
        builder.Append(":");
        builder.Append("\"");
        builder.Append(debug ? "true" : "false");
        builder.Append("\"");
        builder.Append(",");

        builder.Append("\"appVersion\"");
        builder.Append(":");
        builder.Append("\"");
        builder.Append(escapeJSON(appVersion));
        builder.Append("\"");
        builder.Append(",");

        builder.Append("\"username\"");
        builder.Append(":");
        builder.Append("\"");
        builder.Append(escapeJSON(username));
        builder.Append("\"");
        builder.Append(",");

        builder.Append("\"entitlementId\"");
        builder.Append(":");
        builder.Append("\"");
        builder.Append(escapeJSON(entitlementId));
        builder.Append("\"");

        builder.Append("}");

        return builder.ToString();
    }

}
