/*
 * Builds a race HUD of four docks (timer, position list, race status and vehicle status) once, in
 * the constructor, and exposes setters that the race code calls to push values into them. The
 * setters write to the child display objects; only the race time and the last curve angle are also
 * stored. Times are shown as minutes, seconds and hundredths through formatTime. Lap slots are
 * addressed from 1 and position rows from 0, and out-of-range indexes are ignored.
 */
using com.branevia.ui.core;
using System;
using System.Collections.Generic;
using UnityEngine;
using Sprite = com.branevia.ui.core.Sprite;

public class TubeRaceHUD : ContainerObject
{
    protected float _raceTime;
    protected float _nextCurve;

    protected Sprite _dockTimer;
    protected Sprite _dockPosition;
    protected Sprite _dockRaceStatus;
    protected Sprite _dockVehicleStatus;

    protected Shape _wrongWaySign;
    protected Shape _speedMeter;
    protected Shape _specialBar0;
    protected Shape _specialBar1;
    protected Shape _specialBar2;
    protected Mask _speedMeterContainer;
    protected Shape _arrowCurve;

    protected TextField _lapField;
    protected TextField _voltaText;
    protected TextField _trackNameField;
    protected TextField _positionField;
    protected TextField _speedLabel;
    protected List<TextField> _positionName;
    protected TextField _raceTimeField;
    protected List<TextField> _lapTime;

    public TubeRaceHUD() : base()
    {
        _dockTimer = new Sprite("ui.hud.dock_timer");
        _dockPosition = new Sprite("ui.hud.dock_position");
        _dockRaceStatus = new Sprite("ui.hud.dock_race_status");
        _dockVehicleStatus = new Sprite("ui.hud.dock_vehicle_status");

        _raceTimeField = new TextField("ui.hud.label_racetime");
        _positionField = new TextField("ui.hud.label_position");
        _lapField = new TextField("ui.hud.label_lap_status");
        _voltaText = new TextField("ui.hud.text_volta");
        _speedLabel = new TextField("ui.hud.label_speed");
        _trackNameField = new TextField("ui.hud.label_track_name");

        _wrongWaySign = new Shape("ui.hud.wrong_way");
        _speedMeter = new Shape("ui.hud.speed_meter");
        _arrowCurve = new Shape("ui.hud.arrow_white");

        _specialBar0 = new Shape("ui.hud.special_bar0");
        _specialBar1 = new Shape("ui.hud.special_bar1");
        _specialBar2 = new Shape("ui.hud.special_bar2");

        _specialBar0.x = 56;
        _specialBar0.y = 36;
        _specialBar1.x = 68;
        _specialBar1.y = 39;
        _specialBar2.x = 79;
        _specialBar2.y = 42;

        _speedMeterContainer = new Mask();

        _lapTime = new List<TextField>();
        _positionName = new List<TextField>();

        this._raceTimeField.text = "00:00:00";

        _lapTime.Add(new TextField("ui.hud.label_laptime"));
        _lapTime.Add(new TextField("ui.hud.label_laptime"));
        _lapTime.Add(new TextField("ui.hud.label_laptime"));
        _lapTime[0].x = 212;
        // The three lap slots step left and down: x is 212, 209 and 201, and y is -2, 10 and 22.
        _lapTime[1].x = _lapTime[0].x - 3;
        _lapTime[2].x = _lapTime[1].x - 8;
        _lapTime[0].y = -2;
        _lapTime[1].y = _lapTime[0].y + 12;
        _lapTime[2].y = _lapTime[1].y + 12;

        _dockTimer.AddChild(_raceTimeField);
        _dockTimer.AddChild(_lapTime[0]);
        _dockTimer.AddChild(_lapTime[1]);
        _dockTimer.AddChild(_lapTime[2]);

        this.AddChild(_dockTimer);

        _dockPosition.AddChild(_positionField);

        for (int i = 0; i < 6; ++i)
        {
            TextField l_temp = new TextField("ui.hud.label_position_name");
            _dockPosition.AddChild(l_temp);
            this._positionName.Add(l_temp);

            // The six rows lean left as they go down: Lerp from 38 to 28 over i/5 gives x values
            // of 38, 36, 34, 32, 30 and 28, while y runs from 80 to 160 in steps of 16.
            l_temp.x = Mathf.Lerp(38, 28, (float)i / 5);
            l_temp.y = 80 + 16 * i;
        }

        this.AddChild(_dockPosition);

        this._voltaText.text = "VOLTAS";

        _dockRaceStatus.AddChild(_trackNameField);
        _dockRaceStatus.AddChild(_lapField);
        _dockRaceStatus.AddChild(_voltaText);

        this.AddChild(_dockRaceStatus);

        _wrongWaySign.visible = false;

        this.AddChild(_wrongWaySign);

        _speedMeterContainer.x = 219;
        _speedMeterContainer.y = 69;
        _speedMeterContainer.py = 1;
        _speedMeterContainer.reference = ReferenceFlag.PIVOT_Y;
        _speedMeterContainer.width = _speedMeter.width;
        _speedMeterContainer.height = 0;

        _speedMeterContainer.AddChild(_speedMeter);

        this._speedLabel.text = string.Empty;

        _dockVehicleStatus.AddChild(_speedLabel);
        _dockVehicleStatus.AddChild(_speedMeterContainer);
        _dockVehicleStatus.AddChild(_arrowCurve);
        _dockVehicleStatus.AddChild(_specialBar0);
        _dockVehicleStatus.AddChild(_specialBar1);
        _dockVehicleStatus.AddChild(_specialBar2);

        this.AddChild(_dockVehicleStatus);

        this.visible = false;

        _nextCurve = 0;
        this.width = 900;
        this.height = 500;
    }

    public float raceTime
    {
        get { return _raceTime; }
        // Setting the time also refreshes the timer text; for example, 75.25 shows as 01:15:25.
        set { this._raceTime = value; _raceTimeField.text = formatTime(value); }
    }

    public int vehiclePosition
    {
        set
        {
            // Takes a zero-based position and shows it one higher, followed by the "bolinha" text
            // from TextHelper, so 0 displays as 1 plus that suffix.
            _positionField.text = (value + 1) + TextHelper.GetText("bolinha");
        }
    }

    public float speed
    {
        set
        {
            // The displayed number is the value times three, truncated: 40.7 shows as 122.
            this._speedLabel.text = (int)(value * 3) + string.Empty;
        }
    }

    public float speedRatio
    {
        set
        {
            // Scales the mask container to a fraction of the meter's height, truncated to an int:
            // a height of 100 and a ratio of 0.456 give 45.
            _speedMeterContainer.height = (int)(_speedMeter.height * value);
        }
    }

    public bool isWrongWay
    {
        set
        {
            this._wrongWaySign.visible = value;
        }
    }

    public float nextCurve
    {
        get { return this._nextCurve; }
        set
        {
            // One assignment both stores the angle and rotates the arrow, so the getter returns
            // the last rotation applied.
            _arrowCurve.rotation = this._nextCurve = value;
        }
    }
    
    public int specialCount
    {
        set
        {
            // Bars light up in reverse order: a count of 1 shows only bar 2, 2 adds bar 1, and 3
            // or more shows all three; 0 or less hides them all.
            this._specialBar0.visible = value >= 3;
            this._specialBar1.visible = value >= 2;
            this._specialBar2.visible = value >= 1;
        }
    }

    public void ResetLapTime()
    {
        for (int i = 0, l = this._lapTime.Count; i < l; ++i)
        {
            // SetLapTime takes 1-based lap numbers, so index i becomes lap i + 1; a time of 0 puts
            // each slot back to the dashed placeholder.
            SetLapTime(i + 1, 0);
        }
    }

    public void SetLapTime(int p_lap, float p_time)
    {
        // Converts the 1-based lap to a list index; lap 0, negative laps and laps past the third
        // slot are ignored.
        --p_lap;

        if (p_lap < 0)
        {
            return;
        }

        if (p_lap >= this._lapTime.Count)
        {
            return;
        }

        if (p_time <= 0)
        {
            _lapTime[p_lap].text = "--  :  --  :  --";
        }
        else
        {                
            _lapTime[p_lap].text = formatTime(p_time);
        }
    }
    public void SetRaceStatus(string p_track_name, int p_lap, int p_max)
    {
        // Negative laps are clamped to 0, so (-1, 3) shows "0/3"; the maximum is not checked.
        p_lap = p_lap < 0 ? 0 : p_lap;

        _lapField.text = p_lap + "/" + p_max;
        _trackNameField.text = p_track_name;
    }

    public void SetPositionName(int p_pos, string p_name, bool p_is_player)
    {
        if (p_pos < 0)
        {
            return;
        }

        if (p_pos >= this._positionName.Count)
        {
            return;
        }

        this._positionName[p_pos].text = (p_pos + 1) + TextHelper.GetText("bolinha") + " " + p_name;
        // The player's row is drawn fully opaque and the others at 70%, so the player stands out.
        this._positionName[p_pos].alpha = p_is_player ? 1 : 0.7f;
    }

    protected string formatTime(float p_time)
    {
        int l_s = (int)p_time % 60;
        // (p_time - l_s) still holds the whole minutes as seconds, and % 100 drops them: for
        // 75.25, l_s is 15, (75.25 - 15) * 100 is 6025, and 6025 % 100 gives 25 hundredths.
        int l_ms = (int)((p_time - l_s) * 100) % 100;
        int l_m = (int)(p_time / 60);

        return digit(l_m) + ":" + digit(l_s) + ":" + digit(l_ms);
    }

    protected string digit(int p_num)
    {
        // Pads single digits with a leading zero; values of 100 or more are not cut, so 125
        // minutes prints as 125.
        return (p_num < 10 ? "0" + p_num : p_num + string.Empty);
    }
}
