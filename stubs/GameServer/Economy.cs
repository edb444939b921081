// Stand-in for the game's server: boosters, coin purchases, the daily bonus and the real-money
// endpoints. check_transaction is a purchase check and always refuses; nothing is ever marked paid here.
using System;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Handlers {
	const long DayMs = 24L * 3600 * 1000;

	Reply useBooster(Player me, JsonObject data) {
		int id = Json.Int(data, "boosterId", -1);
		bool used = id >= 0 && id < Rules.BoosterCount && me.Boosters[id] > 0;
		if (used) {
			me.Boosters[id]--;
		}
		JsonObject o = withPlayer(me);
		o["used"] = used;
		o["remaining"] = used ? me.Boosters[id] : 0;
		return Reply.Ok(o);
	}

	Reply innerPayment(Player me, JsonObject data) {
		InnerItem item;
		string productId = Json.Str(data, "productId");
		if (productId == null || !Rules.InnerProducts.TryGetValue(productId, out item)) {
			return Reply.Fail();
		}
		bool paid = me.Coins >= item.Price;
		if (paid) {
			me.Coins -= item.Price;
			if (item.Booster >= 0) {
				me.Boosters[item.Booster] += item.Quantity;
			}
		}
		JsonObject o = withPlayer(me);
		o["success"] = paid;
		return Reply.Ok(o);
	}

	/// <summary>Day number in the player's local time; timezone is minutes of UTC minus local time.</summary>
	static int localDay(JsonObject data) {
		int timezone = Math.Max(-24 * 60, Math.Min(24 * 60, Json.Int(data, "timezone", 0)));
		return (int)((Rules.NowMs() - timezone * 60000L) / DayMs);
	}

	/// <summary>Slot of today in the 5-day strip: the next one after a claim yesterday, else 0; wraps after slot 4.</summary>
	static JsonObject bonusStatus(Player me, int today) {
		JsonObject o = new JsonObject();
		o["nowNextDay"] = me.BonusDay != today;
		int slot = 0;
		if (me.BonusDay == today) {
			slot = me.BonusSlot;
		} else if (me.BonusDay == today - 1) {
			slot = (me.BonusSlot + 1) % Rules.DailyGifts.GetLength(0);
		}
		o["days"] = slot;
		return o;
	}

	Reply dailyBonusStatus(Player me, JsonObject data) {
		return Reply.Ok(bonusStatus(me, localDay(data)));
	}

	Reply dailyBonusReward(Player me, JsonObject data) {
		int today = localDay(data);
		JsonObject o = new JsonObject();
		if (me.BonusDay == today) {
			o["success"] = false;
			return Reply.Ok(o);
		}
		int slot = (int)bonusStatus(me, today)["days"];
		int booster = Rules.DailyGifts[slot, 0];
		int quantity = Rules.DailyGifts[slot, 1];
		me.Boosters[booster] += quantity;
		me.BonusDay = today;
		me.BonusSlot = slot;
		JsonObject gift = new JsonObject();
		gift["boosterId"] = booster;
		gift["quantity"] = quantity;
		o["success"] = true;
		o["player"] = Views.Player(me);
		o["dailyBonusStatus"] = bonusStatus(me, today);
		o["gift"] = gift;
		return Reply.Ok(o);
	}

	Reply paymentId(Player me, string productId) {
		if (!Rules.InAppProducts.ContainsKey(productId)) {
			return Reply.Fail();
		}
		Payment payment = _state.CreatePayment();
		JsonObject o = new JsonObject();
		o["paymentId"] = payment.PaymentId;
		o["shortPaymentId"] = payment.ShortId;
		return Reply.Ok(o);
	}

	Reply checkTransaction(Player me, JsonObject data) {
		JsonObject o = new JsonObject();
		o["success"] = false;
		o["alreadyPurchased"] = false;
		return Reply.Ok(o);
	}

	/// <summary>Delivers a pending payment the server holds for the player, records its dollars and drops it.</summary>
	Reply acceptPayment(Player me, JsonObject data) {
		string id = Json.Str(data, "paymentId");
		PendingPayment pending = me.PendingPayments.Find(p => p.PaymentId == id);
		InAppItem item;
		if (pending == null || !Rules.InAppProducts.TryGetValue(pending.ProductId, out item)) {
			return Reply.Fail();
		}
		me.PendingPayments.Remove(pending);
		me.Coins += item.Coins;
		for (int i = 0; i < Rules.BoosterCount; i++) {
			me.Boosters[i] += item.Boosters[i];
		}
		if (item.UnlimitedLivesMs > 0) {
			me.UnlimitedLivesStartMs = Rules.NowMs();
			me.UnlimitedLivesMs = item.UnlimitedLivesMs;
		}
		me.PaymentHistory.Add(item.Usd);
		return Reply.Ok(withPlayer(me));
	}
}
