namespace DrameLix.File;

/// <summary>
/// Says whether a file name of private storage is to be listed.
/// </summary>
public delegate bool GetFileFilter(string fileName);

public static class FileFilter
{
    public static List<string> FilterFiles(List<string> fileNames, GetFileFilter filter)
    {
        return fileNames.Where(x => filter(x)).ToList();
    }
}
