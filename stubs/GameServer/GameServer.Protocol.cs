// Stands in for the game server's php calls (the table in the game's MessageManager.MakeProtocolTable, the replies as
// Account.OnHTTPNotified reads them). Every value is a string; "code" is "0" on success, "1" for an unknown account
// or a malformed request, "2" for a refusal, 41/42/43 for a used coupon, an unknown coupon, an install already
// rewarded. Accounts, sessions, cash (the game's diamonds), mails, used coupons and receipts live in memory, and in
// the StatePath file when it is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public sealed partial class GameServer
{
    // ECostType numbers, as mail_info.php sends them in includeType.
    private const string Gold = "1";
    private const string Dia = "2";

    private class Account
    {
        public int uid;
        public string platform;
        public string token;
        public string auth;
        public ulong cash;
        public bool push = true;
        public bool tutorialClear;
        public List<Mail> mails = new List<Mail>();
        public HashSet<string> usedCoupons = new HashSet<string>();
        public HashSet<string> linkedGames = new HashSet<string>();
        public HashSet<string> installedBanners = new HashSet<string>();
    }

    private class Mail
    {
        public int id;
        public string type;
        public ulong count;
        public string msg;
        public bool isNew = true;
    }

    private readonly List<Account> _accounts = new List<Account>();
    private readonly HashSet<string> _usedOrders = new HashSet<string>();
    private int _nextUid = 1;
    private int _nextMailID = 1;

    // What the StatePath file holds.
    private class State
    {
        public List<Account> accounts;
        public HashSet<string> usedOrders;
        public int nextUid;
        public int nextMailID;
    }

    private static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true };
    private string _savedState;

    private Dictionary<string, Dictionary<string, string>> _coupons;
    private Dictionary<string, string> _products;
    private string _appLinks;

    private void LoadData()
    {
        _coupons = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(Path.Combine(_dataDir, "coupons.json")));
        _products = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(_dataDir, "products.json")));
        _appLinks = File.ReadAllText(Path.Combine(_dataDir, "applink.json"));
    }

    private void LoadState()
    {
        if (StatePath == null || File.Exists(StatePath) == false)
        {
            return;
        }

        State state = JsonSerializer.Deserialize<State>(_savedState = File.ReadAllText(StatePath), StateOptions);
        _accounts.AddRange(state.accounts);
        _usedOrders.UnionWith(state.usedOrders);
        _nextUid = state.nextUid;
        _nextMailID = state.nextMailID;
    }

    /// <summary>Writes the state to the StatePath file when a call has changed it.</summary>
    private void SaveState()
    {
        if (StatePath == null)
        {
            return;
        }

        string state = JsonSerializer.Serialize(new State { accounts = _accounts, usedOrders = _usedOrders, nextUid = _nextUid, nextMailID = _nextMailID }, StateOptions);
        if (state != _savedState)
        {
            File.WriteAllText(StatePath, state);
            _savedState = state;
        }
    }

    private Dictionary<string, object> Handle(string name, Dictionary<string, string> param)
    {
        switch (name)
        {
            case "version.php":
                return Reply("0");
            case "pjoin.php":
                return Join(param);
            case "plogin.php":
                return Login(param);
        }

        // tutorial_clear.php and coupon.php name the account by uid, the rest by session key.
        Account account = (name == "coupon.php" || name == "tutorial_clear.php")
            ? _accounts.Find(a => a.uid.ToString() == param["uid"])
            : _accounts.Find(a => a.auth == param["auth"]);
        if (account == null)
        {
            return Reply("1");
        }

        switch (name)
        {
            case "login_auto.php":
                return AutoLogin(account);
            case "getcash.php":
                account.cash += ulong.Parse(param["cash"]);
                return Reply("0");
            case "usecash.php":
                return UseCash(account, ulong.Parse(param["cash"]));
            case "setting_push.php":
                account.push = !account.push;
                return Reply("0");
            case "tutorial_clear.php":
                return TutorialClear(account);
            case "banner_link.php":
                return AppLinkReward(account, param["game"]);
            case "banner_install.php":
                return PartnerReward(account.installedBanners.Add(param["banner_name"]), account, "Partner game install reward");
            case "coupon.php":
                return Coupon(account, param["number"]);
            case "mail_info.php":
                return MailInfo(account);
            case "mail_accept.php":
                Mail mail = account.mails.Find(m => m.id.ToString() == param["mail_id"]);
                return mail == null ? Reply("2") : AcceptMails(account, new List<Mail> { mail });
            case "mail_accept_all.php":
                return AcceptMails(account, new List<Mail>(account.mails));
            case "item_purchase_gm.php":
                return Reply(param["sign"] == Sign(param["data"]) ? "0" : "2");
            case "item_purchase_gm_sign.php":
                return Purchase(account, param["receipt"]);
        }
        return Reply("1");
    }

    private Dictionary<string, object> Join(Dictionary<string, string> param)
    {
        // A platform account (a token) has one game account; every guest join makes a new one.
        Account account = FindPlatformAccount(param);
        if (account == null)
        {
            account = new Account { uid = _nextUid++, platform = param["code"], token = param["token"], auth = Guid.NewGuid().ToString("N") };
            _accounts.Add(account);
        }

        Dictionary<string, object> reply = Reply("0");
        reply["auth"] = account.auth;
        return reply;
    }

    private Dictionary<string, object> Login(Dictionary<string, string> param)
    {
        // An empty key tells the game to join.
        Account account = FindPlatformAccount(param);
        Dictionary<string, object> reply = Reply("0");
        reply["auth"] = account == null ? string.Empty : account.auth;
        return reply;
    }

    private Account FindPlatformAccount(Dictionary<string, string> param)
    {
        if (param["token"] == string.Empty)
        {
            return null;
        }
        return _accounts.Find(a => a.platform == param["code"] && a.token == param["token"]);
    }

    private Dictionary<string, object> AutoLogin(Account account)
    {
        Dictionary<string, object> reply = Reply("0");
        reply["info"] = new Dictionary<string, object>
        {
            ["uid"] = account.uid.ToString(),
            ["push"] = account.push ? "1" : "0",
            ["tutorialclear"] = account.tutorialClear ? "1" : "0",
            ["item"] = new Dictionary<string, object> { ["cash"] = account.cash.ToString() }
        };
        reply["mailCount"] = account.mails.FindAll(m => m.isNew).Count.ToString();
        return reply;
    }

    private Dictionary<string, object> UseCash(Account account, ulong amount)
    {
        if (account.cash < amount)
        {
            return Reply("2");
        }
        account.cash -= amount;
        return Reply("0");
    }

    private Dictionary<string, object> TutorialClear(Account account)
    {
        // Codes 1 and 2 never reach Account.ParseTutorialClear; 3 (its Error) does, and it reads "tutorialclear".
        if (account.tutorialClear)
        {
            Dictionary<string, object> reply = Reply("3");
            reply["tutorialclear"] = "1";
            return reply;
        }
        // The completion reward goes to the mailbox, as coupon rewards do.
        account.tutorialClear = true;
        account.mails.Add(new Mail { id = _nextMailID++, type = Dia, count = 10, msg = "Tutorial reward" });
        return Reply("0");
    }

    private Dictionary<string, object> AppLinkReward(Account account, string game)
    {
        return PartnerReward(account.linkedGames.Add(game), account, "Partner game reward");
    }

    /// <summary>The first time, a partner game's reward goes to the mailbox; after that, 43.</summary>
    private Dictionary<string, object> PartnerReward(bool first, Account account, string msg)
    {
        if (first == false)
        {
            return Reply("43");
        }
        account.mails.Add(new Mail { id = _nextMailID++, type = Dia, count = 10, msg = msg });
        return Reply("0");
    }

    private Dictionary<string, object> Coupon(Account account, string number)
    {
        Dictionary<string, string> coupon;
        if (_coupons.TryGetValue(number, out coupon) == false)
        {
            return Reply("42");
        }
        if (account.usedCoupons.Add(number) == false)
        {
            return Reply("41");
        }

        account.mails.Add(new Mail { id = _nextMailID++, type = coupon["type"], count = ulong.Parse(coupon["count"]), msg = "Coupon " + number });
        return Reply("0");
    }

    private Dictionary<string, object> MailInfo(Account account)
    {
        List<Dictionary<string, object>> mails = new List<Dictionary<string, object>>();
        foreach (Mail mail in account.mails)
        {
            mails.Add(new Dictionary<string, object>
            {
                ["mailID"] = mail.id.ToString(),
                ["includeType"] = mail.type,
                ["includeCnt"] = mail.count.ToString(),
                ["msg"] = mail.msg,
                ["new"] = mail.isNew ? "1" : "0"
            });
            // Listed once, a mail is no longer new.
            mail.isNew = false;
        }

        Dictionary<string, object> reply = Reply("0");
        reply["mail"] = mails;
        return reply;
    }

    private Dictionary<string, object> AcceptMails(Account account, List<Mail> mails)
    {
        ulong gold = 0;
        ulong dia = 0;
        foreach (Mail mail in mails)
        {
            if (mail.type == Gold)
            {
                gold += mail.count;
            }
            else if (mail.type == Dia)
            {
                dia += mail.count;
            }
            account.mails.Remove(mail);
        }
        account.cash += dia;

        Dictionary<string, object> reply = Reply("0");
        reply["gold"] = gold.ToString();
        reply["dia"] = dia.ToString();
        return reply;
    }

    private Dictionary<string, object> Purchase(Account account, string receipt)
    {
        // The receipt the billing stand-in gives: {"productId":..,"orderId":..,"purchaser":..}.
        Dictionary<string, string> fields = JsonSerializer.Deserialize<Dictionary<string, string>>(receipt);
        string count;
        if (_products.TryGetValue(fields["productId"], out count) == false || _usedOrders.Add(fields["orderId"]) == false)
        {
            return Reply("2");
        }

        account.cash += ulong.Parse(count);
        Dictionary<string, object> reply = Reply("0");
        reply["reward"] = new Dictionary<string, object> { ["count"] = count };
        return reply;
    }

    /// <summary>The signature the billing stand-in gives: Base64(SHA256(UTF8(data))).</summary>
    private static string Sign(string data)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(data)));
    }

    private static Dictionary<string, object> Reply(string code)
    {
        return new Dictionary<string, object> { ["code"] = code };
    }

    private static string ToJson(Dictionary<string, object> reply)
    {
        return JsonSerializer.Serialize(reply);
    }
}
