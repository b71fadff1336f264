/*
 * Project name and version written in the start and stop log lines.
 */
namespace Plugin.Sdk.Interfaces
{
    public interface IGeneralConstantsService
    {
        string ProjectName { get; }
        string ReleaseVersion { get; }
    }
}
