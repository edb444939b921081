/*
 * Fans analytics calls out to any number of providers through a root Provider whose redirect list
 * holds them. Each static log method forwards to that root, which calls every registered provider
 * in the order they were added. Player data can be set before init without reaching providers;
 * init then sends it once, and later setPlayerContext calls send it at once. The class also keeps
 * the current UserData, which logLevelUp updates and which providers read for the current level.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class Statistics2
{
    public class UserData
    {
        public string playerId;
        public int level;
        public int launch = 1;
    }


    /// <summary>
    /// The base Provider only forwards each call to its own redirect list. A subclass that does not
    /// override an event therefore passes it only to its own list, which stays empty unless filled.
    /// An override that does not call base stops forwarding for that event.
    /// </summary>
    public class Provider
    {
        public List<Provider> redirect = new List<Provider>();
        public virtual void setUserData(UserData data)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.setUserData(data);
            }
        }
        public virtual void logLevelUp(int new_level)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logLevelUp(new_level);
            }
        }
        public virtual void logRealMoneyPaymentCancel(string productId, InAppPrice price, string category)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logRealMoneyPaymentCancel(productId, price, category);
            }
        }
        public virtual void logRealMoneyPayment(string transactionId, string productId, InAppPrice price, string category, Product full_inapp_product)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logRealMoneyPayment(transactionId, productId, price, category, full_inapp_product);
            }
        }
        public virtual void logInnerMoneyPayment(string product_id, int product_quantity, int price_amount, string price_currency_id, string category)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logInnerMoneyPayment(product_id, product_quantity, price_amount, price_currency_id, category);
            }
        }
        public virtual void logFlowPoint(string category, string name)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logFlowPoint(category, name);
            }
        }
        public virtual void logTutorialStart(string tutorial_id)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logTutorialStart(tutorial_id);
            }
        }
        public virtual void logTutorialFinish(string tutorial_id, TutorialState state)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logTutorialFinish(tutorial_id, state);
            }
        }
        public virtual void logLevelWin(int level)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logLevelWin(level);
            }
        }
        public virtual void logLevelLose(int level)
        {
            if (redirect == null) return;
            foreach (var r in redirect)
            {
                r.logLevelLose(level);
            }
        }
    }

    /// <summary>
    /// Root of the fan-out. It is never replaced, so providers added at any time receive later
    /// calls.
    /// </summary>
    private static Provider _redirect = new Provider();
    /// <summary>
    /// Set once by init and never cleared. Until then, user data is stored but not sent.
    /// </summary>
    private static bool _inited = false;
    private static UserData _user_data;
    /// <summary>
    /// The setter pushes the value to every provider with no null check, so assigning null passes
    /// null to them.
    /// </summary>
    public static UserData userData
    {
        get
        {
            return _user_data;
        }
        set
        {
            _user_data = value;
            _redirect.setUserData(_user_data);
        }
    }

    /// <summary>
    /// Providers cannot be removed, and adding the same one twice makes it receive each event
    /// twice. A provider added after init misses the initial setUserData call until userData is set
    /// again.
    /// </summary>
    public static void addProvider(Provider provider)
    {
        _redirect.redirect.Add(provider);
    }
    /// <summary>
    /// setPlayerContext(d) followed by init() delivers d once, at init. init() followed by
    /// setPlayerContext(d) also delivers d once, at the second call.
    /// </summary>
    public static void setPlayerContext(UserData data)
    {
        if (_inited)
        {
            userData = data;
        }
        else
        {
            _user_data = data;
        }
    }
    /// <summary>
    /// Later calls do nothing. If no context was set first, providers receive null.
    /// </summary>
    public static void init()
    {
        if (!_inited)
        {
            _inited = true;
            userData = _user_data;
        }
    }

    /// <summary>
    /// Forwards only when user data exists and the level actually changed. It stores the new level
    /// first, so providers reading Statistics2.userData.level see it. With level 3, logLevelUp(3)
    /// does nothing, while logLevelUp(4) stores 4 and forwards. Without user data the event is
    /// dropped.
    /// </summary>
    public static void logLevelUp(int new_level)
    {
        if (_user_data != null && new_level != _user_data.level)
        {
            _user_data.level = new_level;
            _redirect.logLevelUp(new_level);
        }
    }
    /// <summary>
    /// This and the remaining log methods forward without any check, whether or not init has run.
    /// </summary>
    public static void logRealMoneyPayment(string transactionId, string productId, InAppPrice price, string category, Product full_inapp_product)
    {
        _redirect.logRealMoneyPayment(transactionId, productId, price, category, full_inapp_product);
    }
    public static void logRealMoneyPaymentCancel(string productId, InAppPrice price, string category)
    {
        _redirect.logRealMoneyPaymentCancel(productId, price, category);
    }
    public static void logInnerMoneyPayment(string product_id, int product_quantity, int price_amount, string price_currency_id, string category)
    {
        _redirect.logInnerMoneyPayment(product_id, product_quantity, price_amount, price_currency_id, category);
    }
    public static void logFlowPoint(string category, string name)
    {
        _redirect.logFlowPoint(category, name);
    }
    public static void logTutorialStart(string tutorial_id)
    {
        _redirect.logTutorialStart(tutorial_id);
    }
    public static void logTutorialFinish(string tutorial_id, TutorialState state)
    {
        _redirect.logTutorialFinish(tutorial_id, state);
    }
    public static void logLevelWin(int level)
    {
        _redirect.logLevelWin(level);
    }
    public static void logLevelLose(int level)
    {
        _redirect.logLevelLose(level);
    }
}
