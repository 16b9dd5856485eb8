// Loads saved data from a path under the persistent data folder

public interface IDataService
{
    T LoadData<T>(string relativePath, bool encrypted);
}
