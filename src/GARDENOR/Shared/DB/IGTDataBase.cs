/*
 * Combines the read, create, delete and update contracts. It adds the database path and hash,
 * locking, switching or copying the database, generic save and delete, a typed cache, and saves
 * before an upgrade or an auth change.
 */
using Database.Model.Templates.System;

namespace GARDENOR.Shared.DB;

public interface IGTDataBase : IGTDataBaseRead, IGTDataBaseCreate, IGTDataBaseDelete, IGTDataBaseUpdate
{
    string DatabasePath { get; }
    /// <summary>
    /// An array compares by reference, so test two hashes element by element, for example with
    /// SequenceEqual.
    /// </summary>
    byte[] DbHash { get; }

    bool TryLockOnMain();

    void ChangeDatabase();

    void ChangeDatabase(string dbFile);

    void CopyDbFromMain();

    void CreateEntities();

    I Save<I>(I content) where I : class;

    void Delete<I>(I content) where I : class;

    void FillCache();

    IEnumerable<T> GetCache<T>();

    void SaveBeforeUpgrade();

    void SaveBeforeAuthChange();

    /// <summary>
    ///     Returns the SystemEnv with the given id
    /// </summary>
    /// <param name="id">Id of the SystemEnv</param>
    I GetSystemEnv<I>(long id) where I : class, IGTHasIdentifier;
}
