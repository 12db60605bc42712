// Stand-in for the SybeLio trading server, which can't be had: it runs here so the client has
// something to talk to. This file holds the exchange's in-memory state (seeded from seed.json)
// and answers from it the services the client calls: login, quotes, lines, orders, parked orders,
// delivery, funds, holdings, profile, password and watch list.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Data = System.Collections.Generic.Dictionary<string, object>;
using Params = System.Collections.Generic.Dictionary<string, string>;

namespace ExchangeServer;

public sealed class Exchange
{
    const decimal FeeRate = 0.003m;
    const int MaxCandles = 300;    // newest candles per Lines.KLine reply
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly int[] MinuteSpans = { 60, 300, 900, 1800, 3600, 7200 };
    static readonly string[] ProfileKeys =
        { "address", "realname", "mobile", "phone", "email", "id_no", "id_addr", "is_update", "open_bank_name", "card_no" };
    static readonly string[] UpdateKeys =
        { "open_bank_name", "card_no", "realname", "mobile", "phone", "email", "address", "id_type", "id_no", "id_addr" };

    readonly object gate = new();
    readonly Seed seed;
    readonly string baseUrl, mmId;
    readonly List<Product> products = new();
    readonly Dictionary<int, Product> byId = new();
    readonly Dictionary<string, User> users = new();
    readonly Dictionary<long, Order> orders = new();   // the users' orders; the market-maker's live only in the book
    readonly List<Parked> parked = new();
    readonly List<Delivery> deliveries = new();
    readonly Dictionary<string, Service> services;
    long nextOrder = 1, nextTrade = 1, nextId = 1;

    record Service(bool Private, string ListKey, string[] Fields, Func<Params, User, Data> Run);

    public Exchange(string seedPath, string baseUrl)
    {
        this.baseUrl = baseUrl;
        var opts = new JsonSerializerOptions { IncludeFields = true, PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };
        seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), opts);
        mmId = seed.MarketMaker.UserId;
        var mm = new User { Id = mmId, Cash = seed.MarketMaker.Cash };
        users[mmId] = mm;
        foreach (var s in seed.Users)
        {
            var u = new User { Id = s.UserId, Hash = PassHash(s.Password), Cash = s.Cash, Profile = new Params(s.Profile) };
            foreach (var h in s.Holdings) u.Hold[h.ItemId] = new Holding { Amount = h.Amount, Cost = h.Cost };
            foreach (var w in s.Watch) u.Watch.Add((nextId++, w));
            users[u.Id] = u;
        }
        foreach (var ps in seed.Products)
        {
            var pr = new Product { S = ps };
            products.Add(pr);
            byId[ps.ItemId] = pr;
            mm.Hold[ps.ItemId] = new Holding { Amount = seed.MarketMaker.Amount, Cost = ps.BasePrice };
            GenerateHistory(pr);
            Replenish(pr);
        }
        string[] none = Array.Empty<string>();
        services = new Dictionary<string, Service>
        {
            ["Members.Login"] = new(false, null, new[] { "user_id", "passwd" }, Login),
            ["Index.ShowList"] = new(false, "data", none, (p, u) => Ok("", ("data", IndexRows()))),
            ["Market.MarketList"] = new(false, "info", none, (p, u) => Ok("", ("info", products.Select(Row).ToList()))),
            ["Market.History"] = new(false, "info", new[] { "item_id", "by_limit", "last_id" }, History),
            ["Market.ItemDetail"] = new(false, null, new[] { "item_id" }, ItemDetail),
            ["Lines.TimeLine"] = new(false, "info", new[] { "item_id" }, TimeLine),
            ["Lines.KLine"] = new(false, "info", new[] { "item_id", "line_type" }, KLine),
            ["Members.GetInfo"] = new(true, null, none, GetInfo),
            ["Members.UpdateInfo"] = new(true, null, UpdateKeys, UpdateInfo),
            ["Members.UpdateCode"] = new(true, null, new[] { "old_passwd", "new_passwd", "re_passwd" }, UpdateCode),
            ["Assets.ShowCashByUserId"] = new(true, null, none, (p, u) => Ok("", ("cash", F2(u.Cash)))),
            ["Assets.ShowItemInfoById"] = new(true, null, new[] { "item_id" }, ShowItemInfo),
            ["Assets.UserItemStorage"] = new(true, "data", none, Storage),
            ["Assets.UserItemDelivery"] = new(true, null, new[] { "item_id", "amount", "method", "add_date", "address" }, Deliver),
            ["Assets.UserDeliveryList"] = new(true, "data", new[] { "start_time" }, DeliveryList),
            ["Fundflow.Transfer"] = new(true, null, new[] { "cash" }, Transfer),
            ["Commission.Purchase"] = new(true, null, new[] { "item_id", "price", "amount" }, (p, u) => NewOrder(p, u, 0)),
            ["Commission.Sale"] = new(true, null, new[] { "item_id", "price", "amount" }, (p, u) => NewOrder(p, u, 1)),
            ["Commission.ShowList"] = new(true, "info", new[] { "start_time" }, OrderList),
            ["Commission.Repeal"] = new(true, null, new[] { "id" }, Repeal),
            ["Commission.TradeList"] = new(true, "info", new[] { "start_time" }, TradeList),
            ["Optional.ListAll"] = new(true, "data", none, WatchList),
            ["Optional.Delete"] = new(true, null, new[] { "ids" }, WatchDelete),
            ["Buried.GetBuriedListByUserId"] = new(true, "data", none, ParkedList),
            ["Buried.BuriedAdd"] = new(true, null, new[] { "item_id", "price", "amount", "direction" }, ParkedAdd),
            ["Buried.BuriedDelete"] = new(true, null, new[] { "ids" }, ParkedDelete),
            ["Buried.BuriedTrade"] = new(true, null, new[] { "ids" }, ParkedTrade),
        };
    }

    public string Salt => seed.Salt;
    public IEnumerable<string> Codes => products.Select(p => p.S.Code);

    // Sign, required fields and token checks, then the service itself under the one lock.
    public (int ret, Data data, string msg) Call(string name, Params p)
    {
        if (!services.TryGetValue(name, out var s)) return Refuse(400, "未知的服务: " + name, null);
        if (!p.TryGetValue("sign", out var sign) || !string.Equals(sign, Sign(name, p), StringComparison.OrdinalIgnoreCase))
            return Refuse(400, "签名错误", s.ListKey);
        if (s.Fields.FirstOrDefault(f => !p.ContainsKey(f)) is string missing) return Refuse(400, "缺少参数: " + missing, s.ListKey);
        if (name == "Assets.UserItemDelivery" && p["method"] == "1" && new[] { "name", "mobile" }.FirstOrDefault(f => !p.ContainsKey(f)) is string m2)
            return Refuse(400, "缺少参数: " + m2, s.ListKey);
        lock (gate)
        {
            User u = null;
            if (s.Private && (!p.TryGetValue("user_id", out var uid) || !p.TryGetValue("token", out var token)
                || !users.TryGetValue(uid, out u) || u.Token == "" || u.Token != token))
                return Refuse(401, "未登录或登录已失效", s.ListKey);
            var data = s.Run(p, u);
            if (s.ListKey != null && !data.ContainsKey(s.ListKey)) data[s.ListKey] = new List<Data>();
            return (200, data, "");
        }
    }

    static (int, Data, string) Refuse(int ret, string msg, string listKey)
    {
        var data = new Data { ["code"] = ret, ["msg"] = msg };
        if (listKey != null) data[listKey] = new List<Data>();
        return (ret, data, msg);
    }

    // md5 of the values of all parameters but sign, service included, in ordinal order of the names.
    static string Sign(string service, Params p)
    {
        var all = p.Where(kv => kv.Key != "sign" && kv.Key != "service").ToDictionary(kv => kv.Key, kv => kv.Value);
        all["service"] = service;
        return Md5(string.Concat(all.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Value)));
    }

    public static string Md5(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    string PassHash(string plain) => plain == null ? null : "###" + Md5(Md5(seed.Salt + plain));

    static Data Ok(string msg, params (string, object)[] kv) => Fail(0, msg, kv);
    static Data Fail(int code, string msg, params (string, object)[] kv)
    {
        var d = new Data { ["code"] = code, ["msg"] = msg };
        foreach (var (k, v) in kv) d[k] = v;
        return d;
    }

    static string F2(decimal v) => v.ToString("0.00", Inv);
    static string I(long v) => v.ToString(Inv);
    static string Pct(decimal a, decimal b) => b == 0 ? "0.00" : F2(a / b * 100);
    static bool Int(string s, out int v) => int.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out v);
    static bool Long(string s, out long v) => long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out v);
    static bool Dec(string s, out decimal v) => decimal.TryParse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, Inv, out v);
    static List<long> Ids(string s) => s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => Long(x.Trim(), out var v) ? v : -1).ToList();

    static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static DateTime Local(long t) => DateTimeOffset.FromUnixTimeSeconds(t).LocalDateTime;
    static long Unix(DateTime local) => new DateTimeOffset(local, TimeZoneInfo.Local.GetUtcOffset(local)).ToUnixTimeSeconds();
    static long Midnight(long t) => Unix(Local(t).Date);

    // ---------- history, book and matching ----------

    // Past trades by a fixed rule: a mean-reverting random walk around the base price, driven by a
    // linear congruential generator seeded from the seed file; a few trades a day over the past
    // `days` days, then one trade every five minutes from yesterday's midnight until now.
    void GenerateHistory(Product pr)
    {
        var s = pr.S;
        ulong state = (ulong)seed.History.RngSeed * 1000UL + (ulong)s.ItemId;
        double Next() { state = state * 6364136223846793005UL + 1442695040888963407UL; return (state >> 11) * (1.0 / (1UL << 53)); }
        long now = Now(), today = Midnight(now), denseFrom = today - 86400;
        double p = (double)s.BasePrice;
        decimal prev = s.BasePrice;
        void Add(long t, double sigma, int amount)
        {
            p *= Math.Exp(sigma * (Next() * 2 - 1) * 1.7320508);
            p += ((double)s.BasePrice - p) * 0.01 * sigma * sigma / (s.DailyVol * s.DailyVol);
            decimal price = Math.Max(s.Tick, Math.Round((decimal)p / s.Tick) * s.Tick);
            int flag = price > prev ? 1 : price < prev ? 2 : Next() < 0.5 ? 1 : 2;
            pr.Trades.Add(new Trade { Id = nextTrade++, Price = price, Amount = amount, Time = t, Flag = flag });
            prev = price;
        }
        int tpd = seed.History.TradesPerDay;
        for (int d = seed.History.Days; d >= 2; d--)
            for (int k = 0; k < tpd; k++)
                Add(today - d * 86400L + 9 * 3600 + k * (23400 / tpd) + (long)(Next() * 600),
                    s.DailyVol / Math.Sqrt(tpd), s.Lot * (120 + (int)(Next() * 120)));
        for (long t = denseFrom; t < now - 299; t += 300)
            Add(t + (long)(Next() * 250), s.DailyVol / Math.Sqrt(288), 1 + (int)(Next() * s.Lot));
    }

    static decimal Last(Product pr) => pr.Trades.Count > 0 ? pr.Trades[^1].Price : pr.S.BasePrice;
    static int IndexFrom(List<Trade> ts, long t)
    {
        int lo = 0, hi = ts.Count;
        while (lo < hi) { int mid = (lo + hi) / 2; if (ts[mid].Time < t) lo = mid + 1; else hi = mid; }
        return lo;
    }
    static decimal PrevClose(Product pr)
    {
        int i0 = IndexFrom(pr.Trades, Midnight(Now()));
        return i0 > 0 ? pr.Trades[i0 - 1].Price : pr.S.BasePrice;
    }

    Holding Hold(User u, int item) => u.Hold.TryGetValue(item, out var h) ? h : u.Hold[item] = new Holding();
    void Tidy(User u, int item) { if (u.Hold.TryGetValue(item, out var h) && h.Amount == 0 && h.Frozen == 0) u.Hold.Remove(item); }

    static void Sort(Product pr)
    {
        pr.Bids.Sort((a, b) => a.Price != b.Price ? b.Price.CompareTo(a.Price) : a.Id.CompareTo(b.Id));
        pr.Asks.Sort((a, b) => a.Price != b.Price ? a.Price.CompareTo(b.Price) : a.Id.CompareTo(b.Id));
    }

    // Checks and freezes what an order needs: cash incl. the fee for a buy, the amount for a sell.
    string Freeze(User u, Order o)
    {
        if (o.Dir == 0)
        {
            decimal need = Math.Round(o.Price * o.Amount * (1 + FeeRate), 2);
            if (u.Cash < need) return $"可用资金不足：需要{F2(need)}，可用{F2(u.Cash)}";
            u.Cash -= need; u.Frozen += need; o.Frozen = need;
        }
        else
        {
            var h = Hold(u, o.Item);
            if (h.Amount - h.Frozen < o.Amount) { Tidy(u, o.Item); return $"可卖数量不足：可卖{h.Amount - h.Frozen}"; }
            h.Frozen += o.Amount;
        }
        return null;
    }

    // Releases what an order still holds frozen (the rest of the cash of a buy, the unfilled amount of a sell).
    void Release(Order o)
    {
        var u = users[o.User];
        if (o.Dir == 0) { u.Cash += o.Frozen; u.Frozen -= o.Frozen; o.Frozen = 0; }
        else { Hold(u, o.Item).Frozen -= o.Remain; Tidy(u, o.Item); }
    }

    void Cancel(Product pr, Order o)
    {
        (o.Dir == 0 ? pr.Bids : pr.Asks).Remove(o);
        Release(o);
        o.Status = 1;
    }

    // Places a user's order: freeze, record, match at once against the opposite side (price-time
    // priority, at the resting price), rest what is left, then refill the market-maker's book.
    Data Place(User u, int item, decimal price, int amount, int dir)
    {
        if (!byId.TryGetValue(item, out var pr)) return Fail(1, "商品不存在");
        if (price <= 0 || amount <= 0) return Fail(2, "价格和数量必须大于0");
        var o = new Order { Id = nextOrder++, User = u.Id, Item = item, Dir = dir, Price = Math.Round(price, 2), Amount = amount, Remain = amount, Time = Now() };
        if (Freeze(u, o) is string refusal) return Fail(3, refusal);
        orders[o.Id] = o;
        var opp = dir == 0 ? pr.Asks : pr.Bids;
        int filled = 0;
        while (o.Remain > 0 && opp.Count > 0 && (dir == 0 ? opp[0].Price <= o.Price : opp[0].Price >= o.Price))
        {
            var r = opp[0];
            int q = Math.Min(o.Remain, r.Remain);
            if (dir == 0) Fill(pr, o, r, r.Price, q, 1); else Fill(pr, r, o, r.Price, q, 2);
            filled += q;
            if (r.Remain == 0) opp.RemoveAt(0);
        }
        if (o.Remain > 0) { (dir == 0 ? pr.Bids : pr.Asks).Add(o); Sort(pr); }
        Replenish(pr);
        return Ok(filled == 0 ? "委托成功" : $"委托成功，已成交{filled}", ("id", I(o.Id)));
    }

    void Fill(Product pr, Order buy, Order sell, decimal price, int q, int flag)
    {
        User b = users[buy.User], s = users[sell.User];
        decimal value = Math.Round(price * q, 2), fee = Math.Round(value * FeeRate, 2);
        decimal fromFrozen = Math.Min(value + fee, buy.Frozen);
        buy.Frozen -= fromFrozen; b.Frozen -= fromFrozen; b.Cash -= value + fee - fromFrozen;
        var bh = Hold(b, pr.S.ItemId);
        bh.Cost = (bh.Cost * bh.Amount + value + fee) / (bh.Amount + q);
        bh.Amount += q;
        var sh = Hold(s, pr.S.ItemId);
        sh.Amount -= q; sh.Frozen -= q; s.Cash += value - fee;
        buy.Remain -= q; sell.Remain -= q;
        foreach (var o in new[] { buy, sell }) if (o.Remain == 0) { o.Status = 2; Release(o); }
        Tidy(s, pr.S.ItemId);
        var t = new Trade { Id = nextTrade++, Price = price, Amount = q, Time = Now(), Flag = flag, Buy = buy, Sell = sell, Fee = fee };
        pr.Trades.Add(t);
        if (b.Id != mmId) b.Fills.Add(t);
        if (s.Id != mmId && s != b) s.Fills.Add(t);
    }

    // The market-maker's book by a fixed rule: five asks at k ticks above max(last, best user bid)
    // and five bids at k ticks below min(last, best user ask), k = 1..5; its orders off those
    // prices are cancelled and missing levels placed, lot × (1 + (price in ticks) mod 5) each.
    void Replenish(Product pr)
    {
        var mm = users[mmId];
        decimal tick = pr.S.Tick, last = Last(pr);
        decimal ub = pr.Bids.Where(o => o.User != mmId).Select(o => o.Price).DefaultIfEmpty(last).Max();
        decimal ua = pr.Asks.Where(o => o.User != mmId).Select(o => o.Price).DefaultIfEmpty(last).Min();
        var asks = Enumerable.Range(1, 5).Select(k => Math.Max(last, ub) + k * tick).ToList();
        var bids = Enumerable.Range(1, 5).Select(k => Math.Min(last, ua) - k * tick).Where(x => x > 0).ToList();
        foreach (var o in pr.Bids.Where(o => o.User == mmId && !bids.Contains(o.Price)).ToList()) Cancel(pr, o);
        foreach (var o in pr.Asks.Where(o => o.User == mmId && !asks.Contains(o.Price)).ToList()) Cancel(pr, o);
        void Level(int dir, decimal price)
        {
            if ((dir == 0 ? pr.Bids : pr.Asks).Any(o => o.User == mmId && o.Price == price)) return;
            int amount = pr.S.Lot * (1 + (int)(price / tick % 5));
            var o = new Order { Id = nextOrder++, User = mmId, Item = pr.S.ItemId, Dir = dir, Price = price, Amount = amount, Remain = amount, Time = Now() };
            if (Freeze(mm, o) == null) (dir == 0 ? pr.Bids : pr.Asks).Add(o);
        }
        for (int k = 0; k < 5; k++)
        {
            Level(1, asks[k]);
            if (k < bids.Count) Level(0, bids[k]);
        }
        Sort(pr);
    }

    // ---------- public services ----------

    static List<(decimal price, int vol)> Levels(List<Order> side) =>
        side.GroupBy(o => o.Price).Select(g => (g.Key, g.Sum(o => o.Remain))).Take(5).ToList();

    sealed class Day { public decimal Prev, Last, Open, High, Low, Turnover; public int Vol, Inner, Outer, NowVol; public int From; }

    static Day Today(Product pr)
    {
        var ts = pr.Trades;
        var d = new Day { From = IndexFrom(ts, Midnight(Now())) };
        d.Prev = d.From > 0 ? ts[d.From - 1].Price : pr.S.BasePrice;
        d.Last = Last(pr);
        d.Open = d.High = d.Low = d.From < ts.Count ? ts[d.From].Price : d.Prev;
        for (int i = d.From; i < ts.Count; i++)
        {
            var t = ts[i];
            d.High = Math.Max(d.High, t.Price); d.Low = Math.Min(d.Low, t.Price);
            d.Vol += t.Amount; d.Turnover += t.Price * t.Amount; d.NowVol = t.Amount;
            if (t.Flag == 1) d.Outer += t.Amount; else d.Inner += t.Amount;
        }
        return d;
    }

    // One Market.MarketList row: quotes from the book and the trades, reference fields from the seed.
    Data Row(Product pr)
    {
        var s = pr.S; var ts = pr.Trades; var d = Today(pr);
        long now = Now(), today = Midnight(now);
        long vol5 = 0;
        for (int i = IndexFrom(ts, today - 5 * 86400L); i < d.From; i++) vol5 += ts[i].Amount;
        decimal avg5 = vol5 / 5m, minutes = Math.Max(1, (now - today) / 60);
        int i5 = IndexFrom(ts, now - 300);
        decimal p5 = i5 > 0 ? ts[i5 - 1].Price : d.Prev;
        var bids = Levels(pr.Bids); var asks = Levels(pr.Asks);
        int bsum = bids.Sum(x => x.vol), asum = asks.Sum(x => x.vol);
        var r = new Data
        {
            ["item_id"] = I(s.ItemId), ["item_cate_id"] = s.Cate,
            ["main_2"] = seed.Categories[s.Cate], ["main_3"] = s.Code, ["main_4"] = s.Name,
            ["main_5"] = F2(d.Open), ["main_6"] = F2(d.High), ["main_7"] = F2(d.Low), ["main_8"] = F2(d.Prev), ["main_9"] = F2(d.Last),
            ["main_10"] = I(d.Vol), ["main_11"] = I(d.NowVol), ["main_12"] = I(d.Inner), ["main_13"] = I(d.Outer),
            ["main_14"] = asks.Count > 0 ? F2(asks[0].price) : "0.00", ["main_15"] = I(asks.Count > 0 ? asks[0].vol : 0),
            ["main_16"] = bids.Count > 0 ? F2(bids[0].price) : "0.00", ["main_17"] = I(bids.Count > 0 ? bids[0].vol : 0),
            ["main_18"] = Pct(bsum - asum, bsum + asum), ["main_19"] = I(bsum - asum),
            ["main_20"] = avg5 > 0 ? F2(d.Vol / minutes / (avg5 / 1440)) : "0.00",
            ["main_21"] = Pct(d.Last - p5, p5), ["main_22"] = Pct(d.Last - d.Prev, d.Prev), ["main_23"] = F2(d.Last - d.Prev),
            ["main_24"] = Pct(d.High - d.Low, d.Prev), ["main_25"] = F2(d.Vol > 0 ? d.Turnover / d.Vol : d.Last),
            ["main_26"] = F2(d.Turnover), ["main_27"] = I(s.Inventory - pr.Delivered),
        };
        for (int k = 0; k < 5; k++)
        {
            r["extend_" + (k + 1)] = k < bids.Count ? F2(bids[k].price) : "0.00";
            r["extend_" + (k + 6)] = I(k < bids.Count ? bids[k].vol : 0);
            r["extend_" + (k + 11)] = k < asks.Count ? F2(asks[k].price) : "0.00";
            r["extend_" + (k + 16)] = I(k < asks.Count ? asks[k].vol : 0);
        }
        r["extend_21"] = F2(avg5);
        r["extend_22"] = F2(Math.Round(d.Prev * (1 + s.LimitPct / 100), 2));
        r["extend_23"] = F2(Math.Round(d.Prev * (1 - s.LimitPct / 100), 2));
        r["extend_24"] = Pct(d.Vol, s.FloatShares);
        r["extend_25"] = F2(d.Last / s.Eps);
        r["extend_26"] = F2(d.Last / s.Bvps);
        r["extend_27"] = F2(d.Last * s.FloatShares / 10000);
        r["extend_28"] = F2(d.Last * s.TotalShares);
        foreach (var key in seed.RefFields.Keys) r[key] = RefValue(pr, key);
        return r;
    }

    string RefValue(Product pr, string key) => pr.S.Ref != null && pr.S.Ref.TryGetValue(key, out var v) ? v : seed.RefFields[key][1];

    // Index = 1000 × Σ last / Σ base price, against the same of the previous closes; overall then per category.
    List<Data> IndexRows()
    {
        Data Ix(string name, List<Product> ps)
        {
            decimal b = ps.Sum(p => p.S.BasePrice), ci = 1000 * ps.Sum(Last) / b, pci = 1000 * ps.Sum(PrevClose) / b;
            return new Data { ["name"] = name, ["ci"] = F2(ci), ["up"] = F2(ci - pci), ["per"] = Pct(ci - pci, pci) };
        }
        var rows = new List<Data> { Ix("贵金属指数", products) };
        foreach (var c in seed.Categories)
            if (products.Where(p => p.S.Cate == c.Key).ToList() is { Count: > 0 } ps) rows.Add(Ix(c.Value + "指数", ps));
        return rows;
    }

    Product Item(Params p) => Int(p["item_id"], out var id) && byId.TryGetValue(id, out var pr) ? pr : null;

    Data History(Params p, User _)
    {
        var pr = Item(p);
        if (pr == null) return Ok("");
        IEnumerable<Trade> q = Enumerable.Reverse(pr.Trades);
        if (p["by_limit"] == "1") q = q.Take(Int(p["last_id"], out var n) ? Math.Max(0, n) : 0);
        return Ok("", ("info", q.Select(t => new Data
        {
            ["trade_price"] = F2(t.Price), ["trade_amount"] = I(t.Amount), ["trade_time"] = I(t.Time), ["flag"] = I(t.Flag),
        }).ToList()));
    }

    Data ItemDetail(Params p, User _)
    {
        var pr = Item(p);
        return pr == null ? Fail(1, "商品不存在", ("url", "")) : Ok("", ("url", $"{baseUrl}/item/{pr.S.ItemId}"));
    }

    // The plain HTML page Market.ItemDetail points to, from the product's reference fields.
    public string ItemPage(string id)
    {
        lock (gate)
        {
            if (!Int(id, out var n) || !byId.TryGetValue(n, out var pr)) return null;
            var s = pr.S; var sb = new StringBuilder();
            string E(string x) => WebUtility.HtmlEncode(x);
            sb.Append($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{E(s.Name)} {E(s.Code)}</title></head><body>");
            sb.Append($"<h2>{E(s.Name)}（{E(s.Code)}）</h2><p>{E(seed.Categories[s.Cate])}。{E(s.Desc)}</p><table border=\"1\" cellpadding=\"3\">");
            foreach (var kv in seed.RefFields) sb.Append($"<tr><td>{E(kv.Value[0])}</td><td>{E(RefValue(pr, kv.Key))}</td></tr>");
            return sb.Append("</table></body></html>").ToString();
        }
    }

    // The plain HTML page of the daily announcements (the client's notice_url), from the seed, newest first.
    public string NoticePage()
    {
        var sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>公告</title></head><body>");
        string E(string x) => WebUtility.HtmlEncode(x);
        foreach (var a in seed.Announcements.OrderByDescending(a => a.Date, StringComparer.Ordinal))
            sb.Append($"<h3>{E(a.Title)}</h3><p>{E(a.Date)}</p><p>{E(a.Text)}</p>");
        return sb.Append("</body></html>").ToString();
    }

    // One point per minute that had trades today, oldest first; avg_price is the running average price of the day.
    Data TimeLine(Params p, User _)
    {
        var pr = Item(p);
        if (pr == null) return Ok("");
        var d = Today(pr); var ts = pr.Trades; var info = new List<Data>();
        decimal turnover = 0; long vol = 0;
        for (int i = d.From; i < ts.Count;)
        {
            long minute = ts[i].Time / 60 * 60; int v = 0; decimal price = 0;
            for (; i < ts.Count && ts[i].Time / 60 * 60 == minute; i++) { v += ts[i].Amount; price = ts[i].Price; turnover += ts[i].Price * ts[i].Amount; }
            vol += v;
            info.Add(new Data
            {
                ["time"] = I(minute), ["price"] = F2(price), ["avg_price"] = F2(turnover / vol), ["vol"] = I(v),
                ["updown"] = F2(price - d.Prev), ["updown_point"] = Pct(price - d.Prev, d.Prev),
            });
        }
        return Ok("", ("info", info));
    }

    // Start (Unix seconds) of the local period of type 1..11 that holds t.
    static long Bucket(long t, int type)
    {
        var lt = Local(t); var day = lt.Date;
        DateTime b = type switch
        {
            <= 6 => day.AddSeconds(Math.Floor(lt.TimeOfDay.TotalSeconds / MinuteSpans[type - 1]) * MinuteSpans[type - 1]),
            7 => day,
            8 => day.AddDays(-(((int)day.DayOfWeek + 6) % 7)),
            9 => new DateTime(day.Year, day.Month, 1),
            10 => new DateTime(day.Year, (day.Month - 1) / 3 * 3 + 1, 1),
            _ => new DateTime(day.Year, 1, 1),
        };
        return Unix(b);
    }

    // Candles of line_type 1..11 aggregated from the trades, newest first (at most MaxCandles).
    Data KLine(Params p, User _)
    {
        var pr = Item(p);
        if (pr == null || !Int(p["line_type"], out var type) || type < 1 || type > 11) return Ok("");
        var candles = new List<(long time, decimal open, decimal close, decimal high, decimal low, decimal value, int amount)>();
        foreach (var t in pr.Trades)
        {
            long b = Bucket(t.Time, type);
            if (candles.Count > 0 && candles[^1].time == b)
            {
                var c = candles[^1];
                candles[^1] = (b, c.open, t.Price, Math.Max(c.high, t.Price), Math.Min(c.low, t.Price), c.value + t.Price * t.Amount, c.amount + t.Amount);
            }
            else candles.Add((b, t.Price, t.Price, t.Price, t.Price, t.Price * t.Amount, t.Amount));
        }
        var info = new List<Data>();
        for (int i = candles.Count - 1; i >= 0 && i >= candles.Count - MaxCandles; i--)
        {
            var c = candles[i]; decimal pc = i > 0 ? candles[i - 1].close : c.open;
            info.Add(new Data
            {
                ["open_price"] = F2(c.open), ["close_price"] = F2(c.close), ["max_price"] = F2(c.high), ["min_price"] = F2(c.low),
                ["dealed_value"] = F2(c.value), ["dealed_amount"] = I(c.amount), ["add_time"] = I(c.time),
                ["updown_point"] = F2(c.close - pc), ["swing_point"] = Pct(c.high - c.low, pc), ["change_point"] = Pct(c.close - pc, pc),
            });
        }
        return Ok("", ("info", info));
    }

    // ---------- session and profile ----------

    Data Login(Params p, User _)
    {
        if (!users.TryGetValue(p["user_id"], out var u) || u.Hash == null || u.Hash != p["passwd"])
            return Fail(1, "账号或密码错误", ("token", ""));
        u.Token = Guid.NewGuid().ToString("N");
        return Ok("登录成功", ("token", u.Token));
    }

    Data GetInfo(Params p, User u) =>
        Ok("", ("info", ProfileKeys.ToDictionary(k => k, k => (object)(u.Profile.TryGetValue(k, out var v) ? v : ""))));

    Data UpdateInfo(Params p, User u)
    {
        foreach (var k in UpdateKeys) u.Profile[k] = p[k];
        u.Profile["is_update"] = "1";
        return Ok("资料已更新");
    }

    Data UpdateCode(Params p, User u)
    {
        if (p["old_passwd"] != u.Hash) return Fail(1, "原密码错误");
        if (p["new_passwd"] != p["re_passwd"]) return Fail(2, "两次输入的新密码不一致");
        if (!p["new_passwd"].StartsWith("###")) return Fail(3, "新密码格式错误");
        u.Hash = p["new_passwd"];
        return Ok("密码已修改");
    }

    // ---------- assets ----------

    Data ShowItemInfo(Params p, User u)
    {
        var pr = Item(p);
        if (pr == null) return Fail(1, "商品不存在", ("amount", "0"));
        return Ok("", ("amount", I(u.Hold.TryGetValue(pr.S.ItemId, out var h) ? h.Amount - h.Frozen : 0)));
    }

    Data Storage(Params p, User u)
    {
        var rows = new List<Data>(); decimal mv = 0;
        foreach (var (item, h) in u.Hold.OrderBy(kv => kv.Key))
        {
            if (h.Amount <= 0 || !byId.TryGetValue(item, out var pr)) continue;
            decimal last = Last(pr), value = last * h.Amount;
            mv += value;
            rows.Add(new Data
            {
                ["item_id"] = I(item), ["item_name"] = pr.S.Name, ["item_id_show"] = pr.S.Code, ["price"] = F2(h.Cost),
                ["current_price"] = F2(last), ["amount"] = I(h.Amount), ["remain"] = I(h.Frozen), ["market_value"] = F2(value),
            });
        }
        return Ok("", ("total_assets", F2(u.Cash + u.Frozen + mv)), ("market_value", F2(mv)), ("fund", F2(u.Cash + u.Frozen)),
            ("cash", F2(u.Cash)), ("balance", F2(u.Cash)), ("data", rows));
    }

    Data Deliver(Params p, User u)
    {
        var pr = Item(p);
        if (pr == null) return Fail(1, "商品不存在");
        if (!Int(p["amount"], out var amount) || amount <= 0) return Fail(2, "提货数量必须是正整数");
        var h = Hold(u, pr.S.ItemId);
        if (h.Amount - h.Frozen < amount) { Tidy(u, pr.S.ItemId); return Fail(3, $"可提数量不足：可提{h.Amount - h.Frozen}"); }
        decimal fee = Math.Round(amount * pr.S.DeliveryFee, 2);
        if (u.Cash < fee) return Fail(4, $"可用资金不足以支付提货费{F2(fee)}");
        h.Amount -= amount; Tidy(u, pr.S.ItemId);
        u.Cash -= fee; pr.Delivered += amount;
        long id = nextId++, now = Now();
        bool courier = p["method"] == "1";
        deliveries.Add(new Delivery
        {
            Id = id, User = u.Id, Item = pr.S.ItemId, Amount = amount, Fee = fee, Time = now, Address = p["address"],
            Contract = $"TH{Local(now):yyyyMMdd}{id:D4}", Method = courier ? "1" : "0", AddDate = p["add_date"],
            Consignee = courier ? p["name"] : u.Profile.GetValueOrDefault("realname", ""),
        });
        return Ok($"提货申请已受理，提货费{F2(fee)}");
    }

    Data DeliveryList(Params p, User u)
    {
        if (!Long(p["start_time"], out var from)) return Fail(1, "start_time 错误");
        return Ok("", ("data", deliveries.Where(d => d.User == u.Id && d.Time >= from).OrderByDescending(d => d.Id).Select(d => new Data
        {
            ["item_id"] = I(d.Item), ["amount"] = I(d.Amount), ["fee"] = F2(d.Fee), ["add_time"] = I(d.Time), ["address"] = d.Address,
            ["contract"] = d.Contract, ["consignee"] = d.Consignee, ["method"] = d.Method, ["add_date"] = d.AddDate,
        }).ToList()));
    }

    Data Transfer(Params p, User u)
    {
        if (!Dec(p["cash"], out var cash) || cash <= 0) return Fail(1, "出金金额必须大于0");
        cash = Math.Round(cash, 2);
        if (cash > u.Cash) return Fail(2, $"可用资金不足：可用{F2(u.Cash)}");
        u.Cash -= cash;
        return Ok("出金成功", ("cash", F2(u.Cash)));
    }

    // ---------- orders ----------

    Data NewOrder(Params p, User u, int dir)
    {
        if (!Int(p["item_id"], out var item)) return Fail(1, "商品不存在");
        if (!Dec(p["price"], out var price) || !Int(p["amount"], out var amount)) return Fail(2, "价格须为数字、数量须为整数");
        return Place(u, item, price, amount, dir);
    }

    Data OrderList(Params p, User u)
    {
        if (!Long(p["start_time"], out var from)) return Fail(1, "start_time 错误");
        return Ok("", ("info", orders.Values.Where(o => o.User == u.Id && o.Time >= from).OrderByDescending(o => o.Id).Select(o => new Data
        {
            ["id"] = I(o.Id), ["item_id"] = I(o.Item), ["commission_price"] = F2(o.Price), ["commission_amount"] = I(o.Amount),
            ["remain_amount"] = I(o.Remain), ["direction"] = I(o.Dir), ["add_time"] = I(o.Time), ["status"] = I(o.Status),
        }).ToList()));
    }

    Data Repeal(Params p, User u)
    {
        if (!Long(p["id"], out var id) || !orders.TryGetValue(id, out var o) || o.User != u.Id) return Fail(1, "委托不存在");
        if (o.Status != 0) return Fail(2, "委托已成交或已撤销");
        var pr = byId[o.Item];
        Cancel(pr, o);
        Replenish(pr);
        return Ok("撤单成功");
    }

    Data TradeList(Params p, User u)
    {
        if (!Long(p["start_time"], out var from)) return Fail(1, "start_time 错误");
        long to = p.TryGetValue("end_time", out var e) && Long(e, out var x) ? x : long.MaxValue;
        var info = new List<Data>();
        foreach (var t in Enumerable.Reverse(u.Fills).Where(t => t.Time >= from && t.Time < to))
            foreach (var o in new[] { t.Buy, t.Sell }.Where(o => o.User == u.Id))
                info.Add(new Data
                {
                    ["id"] = I(t.Id), ["item_id"] = I(o.Item), ["order_price"] = F2(o.Price), ["order_amount"] = I(o.Amount),
                    ["direction"] = I(o.Dir), ["trade_time"] = I(t.Time), ["flag"] = I(t.Flag), ["trade_fee"] = F2(t.Fee),
                    ["trade_value"] = F2(Math.Round(t.Price * t.Amount, 2)), ["trade_amount"] = I(t.Amount), ["trade_price"] = F2(t.Price),
                });
        return Ok("", ("info", info));
    }

    // ---------- watch list and parked orders ----------

    Data WatchList(Params p, User u) => Ok("", ("data", u.Watch.Where(w => byId.ContainsKey(w.Item)).Select(w =>
    {
        var pr = byId[w.Item]; var d = Today(pr);
        return new Data
        {
            ["id"] = I(w.Id), ["item_id"] = I(w.Item), ["item_id_show"] = pr.S.Code, ["item_name"] = pr.S.Name, ["last_price"] = F2(d.Last),
            ["up_limit"] = F2(d.Last - d.Prev), ["up_limit_per"] = Pct(d.Last - d.Prev, d.Prev), ["total"] = I(d.Vol),
        };
    }).ToList()));

    Data WatchDelete(Params p, User u)
    {
        var ids = Ids(p["ids"]);
        int n = u.Watch.RemoveAll(w => ids.Contains(w.Id));
        return Ok($"已删除{n}条自选");
    }

    Data ParkedList(Params p, User u) => Ok("", ("data", parked.Where(b => b.User == u.Id).Select(b => new Data
    {
        ["id"] = I(b.Id), ["item_id"] = I(b.Item), ["item_name"] = byId[b.Item].S.Name, ["item_id_show"] = byId[b.Item].S.Code,
        ["price"] = F2(b.Price), ["current_price"] = F2(Last(byId[b.Item])), ["amount"] = I(b.Amount), ["direction"] = I(b.Dir),
        ["add_time"] = I(b.Time),
    }).ToList()));

    Data ParkedAdd(Params p, User u)
    {
        var pr = Item(p);
        if (pr == null) return Fail(1, "商品不存在");
        if (!Dec(p["price"], out var price) || price <= 0 || !Int(p["amount"], out var amount) || amount <= 0)
            return Fail(2, "价格须为正数、数量须为正整数");
        if (p["direction"] != "0" && p["direction"] != "1") return Fail(3, "方向须为0（买）或1（卖）");
        parked.Add(new Parked { Id = nextId++, User = u.Id, Item = pr.S.ItemId, Price = Math.Round(price, 2), Amount = amount, Dir = p["direction"] == "1" ? 1 : 0, Time = Now() });
        return Ok("埋单成功");
    }

    Data ParkedDelete(Params p, User u)
    {
        var ids = Ids(p["ids"]);
        int n = parked.RemoveAll(b => b.User == u.Id && ids.Contains(b.Id));
        return Ok($"已删除{n}条埋单");
    }

    // Places each chosen parked order as a real order; those placed leave the parked list.
    Data ParkedTrade(Params p, User u)
    {
        var ids = Ids(p["ids"]);
        var refused = new List<string>(); int placed = 0;
        foreach (var b in parked.Where(b => b.User == u.Id && ids.Contains(b.Id)).ToList())
        {
            var r = Place(u, b.Item, b.Price, b.Amount, b.Dir);
            if ((int)r["code"] == 0) { parked.Remove(b); placed++; }
            else refused.Add($"埋单{b.Id}：{r["msg"]}");
        }
        return refused.Count == 0 ? Ok($"已下单{placed}笔") : Fail(1, $"已下单{placed}笔；" + string.Join("；", refused));
    }

    // ---------- state ----------

    sealed class Product { public ProductSeed S; public List<Trade> Trades = new(); public List<Order> Bids = new(), Asks = new(); public int Delivered; }
    sealed class Order { public long Id, Time; public string User; public int Item, Dir, Amount, Remain, Status; public decimal Price, Frozen; }
    sealed class Trade { public long Id, Time; public decimal Price, Fee; public int Amount, Flag; public Order Buy, Sell; }
    sealed class Holding { public int Amount, Frozen; public decimal Cost; }
    sealed class Parked { public long Id, Time; public string User; public int Item, Amount, Dir; public decimal Price; }
    sealed class Delivery { public long Id, Time; public string User, Address, Contract, Consignee, Method, AddDate; public int Item, Amount; public decimal Fee; }
    sealed class User
    {
        public string Id, Hash, Token = "";
        public decimal Cash, Frozen;
        public Params Profile = new();
        public Dictionary<int, Holding> Hold = new();
        public List<(long Id, int Item)> Watch = new();
        public List<Trade> Fills = new();
    }
}

// seed.json, read with snake_case names.
public sealed class Seed
{
    public string Salt;
    public Dictionary<string, string> Categories;
    public HistorySeed History;
    public MarketMakerSeed MarketMaker;
    public Dictionary<string, string[]> RefFields;
    public List<ProductSeed> Products;
    public List<UserSeed> Users;
    public List<AnnouncementSeed> Announcements;
}
public sealed class HistorySeed { public int Days, TradesPerDay, RngSeed; }
public sealed class MarketMakerSeed { public string UserId; public decimal Cash; public int Amount; }
public sealed class ProductSeed
{
    public int ItemId, Lot, Inventory;
    public string Cate, Code, Name, Desc;
    public decimal BasePrice, Tick, Eps, Bvps, LimitPct, DeliveryFee;
    public double DailyVol;
    public long FloatShares, TotalShares;
    public Dictionary<string, string> Ref;
}
public sealed class UserSeed
{
    public string UserId, Password;
    public decimal Cash;
    public Dictionary<string, string> Profile;
    public List<HoldingSeed> Holdings;
    public List<int> Watch;
}
public sealed class HoldingSeed { public int ItemId, Amount; public decimal Cost; }
public sealed class AnnouncementSeed { public string Date, Title, Text; }
