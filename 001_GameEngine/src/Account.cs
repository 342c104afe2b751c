/*
 * Keeps a player's nickname in an abstract account whose subclasses decide how a nickname change
 * is applied; the local variant overwrites the stored value directly.
 */
using UnityEngine;

public abstract class Account
{
    /// <summary>
    /// Set by the constructor and written directly by subclasses.
    /// </summary>
    protected string playerNick;

    public Account(string aPlayerNick)
    {
        playerNick = aPlayerNick;
    }
    public abstract void changeNick(string newNick);
}

public class LocalAccount : Account
{
    public LocalAccount(string aPlayerNick)
        : base(aPlayerNick)
    {
    }
    public override void changeNick(string newNick)
    {
        playerNick = newNick;
    }
}

public class RemoteAccount : Account
{
    public RemoteAccount(string aAccountName,string aPlayerNick)
        : base(aPlayerNick)
    {
    }

    public override void changeNick(string newNick)
    {
        
    }

}
