/// <summary>
/// The build number of each platform's published build; GlobalConstants puts the current
/// platform's in the version label. Raised by one with every build released on that platform.
/// </summary>
public static class BuildNumbers
{
    public const int ANDROID_BUILD_NUMBER = 1;
    public const int IOS_BUILD_NUMBER = 1;
    public const int WIN_BUILD_NUMBER = 1;
}
