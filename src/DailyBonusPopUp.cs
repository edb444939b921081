/*
 * Shows the daily bonus calendar, a fixed table of five days with booster rewards. Each OneDay
 * view is drawn as passed, current or closed, compared with the day index passed in. The factory
 * calls init from the open callback and then the caller's callback. Pressing the get button raises
 * signalGetRewardClick and hides the dialog; granting the reward is left to listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusPopUp : PopUp
{
    public CandyButton getButton;

    [System.NonSerialized]
    [Header("DailyBonusPopUp config")]
    public SignalVoid signalGetRewardClick = new SignalVoid();

    public List<OneDay> days = new List<OneDay>();

    public class OneDayInfo
    {
        public int booster_quantity;
        public Booster booster;
        public int day_id;

        public OneDayInfo(int day_id, Booster booster, int booster_quantity)
        {
            this.booster_quantity = booster_quantity;
            this.booster = booster;
            this.day_id = day_id;
        }
    }

    private List<OneDayInfo> all_days_info = new List<OneDayInfo>();

    private int today_day;

    /// <summary>
    /// Compares zero-based list positions, not the 1-based day_id. For example, with today_day 2,
    /// indices 0–1 are Open, 2 is Current and 3–4 are Closed.
    /// </summary>
    private OneDay.DayStatus getDayStatus(int day_index)
    {
        if (today_day == day_index)
        {
            return OneDay.DayStatus.Current;
        }
        else if (day_index < today_day)
        {
            return OneDay.DayStatus.Open;
        }
        else
        {
            return OneDay.DayStatus.Closed;
        }
    }

    private void initAllDaysInfo()
    {
        OneDayInfo info1 = new OneDayInfo(1, Booster.SkipQuestion, 1);
        OneDayInfo info2 = new OneDayInfo(2, Booster.Box_X_Ray, 1);
        OneDayInfo info3 = new OneDayInfo(3, Booster.Box_King_Boxes, 2);
        OneDayInfo info4 = new OneDayInfo(4, Booster.DoubleChance, 3);
        OneDayInfo info5 = new OneDayInfo(5, Booster.DoubleChance, 3);

        all_days_info.Add(info1);
        all_days_info.Add(info2);
        all_days_info.Add(info3);
        all_days_info.Add(info4);
        all_days_info.Add(info5);
    }

    private void init(int today_day)
    {
        this.today_day = today_day;
        title = Translation._("Daily Bonus");
        getButton.signalOnClick.AddListener(onGetButtonClick);

        initAllDaysInfo();

        for (int i = 0; i < days.Count; i++)
        {
            OneDay one_day = days[i];

            // Rewards map to views by position, so days must not have more entries than the five
            // in all_days_info.
            one_day.createDay(getDayStatus(i), all_days_info[i]);
        }
    }

    private void onGetButtonClick()
    {
        signalGetRewardClick.Invoke();
        hide();
    }

    public static void createPopUp(GameScene parent, int today_day, PopUp.Callback<DailyBonusPopUp> callback)
    {
        PopUp.openPopUp<DailyBonusPopUp>(parent, "DailyBonusPopUp", delegate (DailyBonusPopUp popup) {
            popup.init(today_day);
            callback(popup);
        });
    }
}
