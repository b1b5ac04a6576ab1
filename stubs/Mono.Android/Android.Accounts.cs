// Stand-in for Mono.Android's Android.Accounts namespace: the stand-in device holds no accounts.
namespace Android.Accounts
{
    public class Account : Java.Lang.Object
    {
        public Account(string name, string type) { Name = name; Type = type; }
        public string Name { get; }
        public string Type { get; }
    }

    public class AccountManager : Java.Lang.Object
    {
        public Account[] GetAccounts() => new Account[0];
    }
}
