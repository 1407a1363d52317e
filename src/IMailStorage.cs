/*
 * Mail storage that is initialized and keeps a set of interacted usernames.
 */
using System.Collections.Generic;

public interface IMailStorage
{
    void Initialize();

    HashSet<string> InteractedUsernames();

    void AddInteractedUsername(string name);
}
