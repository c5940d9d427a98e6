/// <summary>
/// A config table loaded from one or more text assets, appended between Begin and End.
/// </summary>
public interface IConfigDataTable
{
    void BeginLoadAppend();
    void LoadFromAssetPath(string path);
    void EndLoadAppend();
}
