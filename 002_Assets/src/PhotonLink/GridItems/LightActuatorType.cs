/*
 * Two actuator kinds: Core is 0 and the default, Switch is 1.
 */
namespace PhotonLink.GridItems
{
	public enum LightActuatorType
	{
		Core, Switch
	}
}
