/// <summary>
/// Declares one notification that an implementer receives when Google Play services sign-in has
/// happened.
/// </summary>
public interface IPsdkCrossDevicePersistencyInternal
{

	void OnSignedInToGooglePlayServices();

}
