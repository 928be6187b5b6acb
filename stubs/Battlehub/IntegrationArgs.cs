// Stand-in for the Battlehub asset: IntegrationArgs, which IntegrationHandler.cs only names.
namespace Battlehub.Integration
{
	public class IntegrationArgs { }
}
