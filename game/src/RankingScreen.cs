/*
 * Shows a ranking table of up to ten rows plus one extra row for the player. Setting mode switches
 * the visible title and mode toggles, then calls UpdateRanking. UpdateRanking clears the rows,
 * subscribes RankingReceived to WebserviceController.onRankingReceived and requests the
 * RankingType for the mode: SEMANA gives Weekly, AMIGO gives Friends and anything else gives
 * AllTime. RankingReceived sets the winner line and fills rows through SetEntry. Clicks on the
 * container are routed by target name to mode changes, closing and the three filter toggles.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ui.core;
using com.branevia.ui.component;

public class RankingScreen : ContainerObject
{
    protected Shape _table;
    protected Shape _background;

    protected CToggle _amigoButton;
    protected CToggle _geralButton;
    protected CToggle _semanaButton;
    protected CToggle _filterSP;
    protected CToggle _filterRJ;
    protected CToggle _filterXX;
    
    protected CInteractive _voltarButton;

    protected Shape _titleAmigo;
    protected Shape _titleGeral;
    protected Shape _titleSemana;

    protected Shape _marker;
    
    /// <summary>
    /// Parallel lists of 11 rows, where index i is the same row in both. Indices 0 to 9 hold the
    /// ranking, and index 10 holds the player's own row.
    /// </summary>
    protected List<TextField> _entry;
    protected List<TextField> _timeEntry;

    protected TextField _winner;

    protected ContainerObject _container;

    protected RankingScreenMode _mode;

    public enum State
    {
        VOLTAR
    }

    public RankingScreen():base()
    {
        _container = new ContainerObject();

        _background = new Shape("ui.gizmo.pixel");
        _background.mouseEnabled = false;
        _background.color = Color.black;
        _background.alpha = .9f;
        _background.width = 900;
        _background.height = 500;

        _marker = new Shape("ui.gizmo.pixel");
        _marker.mouseEnabled = false;
        _marker.color = new Color(.5f, .76f, .89f, .2f);
        _marker.width = 432;
        _marker.height = 22;
        _table = new Shape("ui.screen.ranking.table_background");
        _table.mouseEnabled = false;

        _amigoButton = new CToggle();
        _amigoButton.name = "amigo";
        _amigoButton.style = "ui.screen.ranking.button_amigo";

        _geralButton = new CToggle();
        _geralButton.name = "geral";
        _geralButton.style = "ui.screen.ranking.button_geral";

        _semanaButton = new CToggle();
        _semanaButton.name = "semana";
        _semanaButton.style = "ui.screen.ranking.button_semana";

        _titleAmigo = new Shape("ui.screen.ranking.title_amigo");
        _titleGeral = new Shape("ui.screen.ranking.title_geral");
        _titleSemana = new Shape("ui.screen.ranking.title_semana");

        _voltarButton = new CInteractive();
        _voltarButton.name = "voltar";
        _voltarButton.style = "ui.component.button_voltar";
                
        _filterSP = new CToggle();
        _filterSP.style = "ui.screen.ranking.toggle_saopaulo";
        _filterSP.name = "filter_saopaulo";
        _filterSP.toggle = false;

        _filterRJ = new CToggle();
        _filterRJ.style = "ui.screen.ranking.toggle_rio";
        _filterRJ.name = "filter_rio";
        _filterRJ.toggle = true;
        // Only the SP filter starts clickable. The other two start on, dimmed to .2 and with mouse
        // input off.
        _filterRJ.alpha = .2f;
        _filterRJ.mouseEnabled = false;

        _filterXX = new CToggle();
        _filterXX.style = "ui.screen.ranking.toggle_undef";
        _filterXX.name = "filter_undef";
        _filterXX.toggle = true;
        _filterXX.alpha = .2f;
        _filterXX.mouseEnabled = false;

        AddChild(_background);
        AddChild(_container);
        _container.AddChild(_table);

        _container.AddChild(_titleAmigo);
        _container.AddChild(_titleGeral);
        _container.AddChild(_titleSemana);

        _container.AddChild(_filterSP);
        _container.AddChild(_filterRJ);
        _container.AddChild(_filterXX);

        _container.AddChild(_amigoButton);
        _container.AddChild(_geralButton);
        _container.AddChild(_semanaButton);

        AddChild(_voltarButton);

        _winner = new TextField("ui.screen.ranking.label_winner");
        // Goes through the winner setter, so the label starts empty.
        winner = string.Empty;
        AddChild(_winner);

        // Rows start at (310,150) and step 23 down. Row 10 lands at y 380, and its x moves 27 left
        // to 283 to make room for its position prefix. Times sit at x 630, and the marker starts
        // 35 left of and 4 above the first row, the same offsets SetEntry uses.
        float initX = 310;
        float initY = 150;
        _marker.x = initX - 35;
        _marker.y = initY - 4;
        
        _entry = new List<TextField>();
        _timeEntry = new List<TextField>();
        // The count 11 must match ClearEntry's loop and the row index 10 used in RankingReceived.
        for(int i = 0; i < 11; i++)
        {
            TextField entry = new TextField("ui.screen.ranking.label_username");
            entry.text = string.Empty;
            entry.x = initX + (i == 10 ? -27 : 0);
            entry.y = initY + (23 * i);
            _container.AddChild(entry);
            _entry.Add(entry);

            TextField timeEntry = new TextField("ui.screen.ranking.label_username");
            timeEntry.text = "00:00:00";
            timeEntry.x = initX + (320);
            timeEntry.y = initY + (23 * i);
            _container.AddChild(timeEntry);
            _timeEntry.Add(timeEntry);
        }
        
        _container.AddChild(_marker);
        // All rows, titles and toggles are positioned relative to this container, which is shifted
        // 100 units left.
        _container.x = -100;
        // Blanks the "00:00:00" placeholders just set and hides the marker, so the screen opens
        // empty.
        ClearEntry();

        // The field is assigned directly instead of through the mode property, so no ranking
        // request goes out during construction.
        _mode = RankingScreenMode.GERAL;
        _titleAmigo.visible = _mode == RankingScreenMode.AMIGO;
        _titleGeral.visible = _mode == RankingScreenMode.GERAL;
        _titleSemana.visible = _mode == RankingScreenMode.SEMANA;
        _amigoButton.toggle = _mode == RankingScreenMode.AMIGO;
        _geralButton.toggle = _mode == RankingScreenMode.GERAL;
        _semanaButton.toggle = _mode == RankingScreenMode.SEMANA;

        visible = false;
        AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
    }

    public string winner
    {
        set
        {
            // A null or empty value clears the label. Anything else is shown after the text
            // TextHelper returns for that key.
            if(string.IsNullOrEmpty(value))
            {
                _winner.text = string.Empty;
            }
            else
            {
                _winner.text = TextHelper.GetText("campeao_semana") + value;
            }
        }
    }

    public RankingScreenMode mode
    {
        get
        {
            return _mode;
        }
        set
        {
            // Setting the current mode again returns at once, so clicking the already selected
            // toggle sends no new request.
            if(_mode == value)
            {
                return;
            }

            _mode = value;
            _titleAmigo.visible = _mode == RankingScreenMode.AMIGO;
            _titleGeral.visible = _mode == RankingScreenMode.GERAL;
            _titleSemana.visible = _mode == RankingScreenMode.SEMANA;
            _amigoButton.toggle = _mode == RankingScreenMode.AMIGO;
            _geralButton.toggle = _mode == RankingScreenMode.GERAL;
            _semanaButton.toggle = _mode == RankingScreenMode.SEMANA;

            UpdateRanking();
        }
    }

    public void UpdateRanking()
    {
        ClearEntry();

        // Only the LoggedFacebook state enables the amigo toggle. Every other state dims it to .2
        // and turns off its mouse input.
        switch(WebserviceController.userState)
        {
            case UserState.LoggedFacebook:
                _amigoButton.alpha = 1;
                _amigoButton.mouseEnabled = true;
                break;

            default:
                _amigoButton.alpha = .2f;
                _amigoButton.mouseEnabled = false;
                break;
        }

        // The handler is added once however often this runs, and removed when the request fails.
        WebserviceController.onRankingReceived -= RankingReceived;
        WebserviceController.onRankingReceived += RankingReceived;

        RankingType type = RankingType.AllTime;

        if(_mode == RankingScreenMode.SEMANA)
        {
            type = RankingType.Weekly;
        }
        else if(_mode == RankingScreenMode.AMIGO)
        {
            type = RankingType.Friends;
        }

        // A refused request falls back to GERAL. If the mode is already GERAL, the setter returns
        // immediately and nothing more is requested.
        if(!WebserviceController.RequestRanking(type))
        {
            mode = RankingScreenMode.GERAL;
            WebserviceController.onRankingReceived -= RankingReceived;
        }
    }

    private void RankingReceived(bool p_result, RankingContainer p_container)
    {
        bool foundMy = false;
        int i = 0;
        // The winner line is set from the container even when p_result is false. Only the rows
        // below require a successful result and a non-empty ranking.
        if(p_container != null)
        {
            if(p_container.last_winner != null)
            {
                winner = p_container.last_winner.pilot_name + " - " + TextHelper.FormatTime(p_container.last_winner.time);
            }
            else
            {
                winner = string.Empty;
            }
        }
        else
        {
            winner = string.Empty;
        }

        if(p_result && p_container != null && p_container.ranking != null && p_container.ranking.Length > 0)
        {
            // At most the first 10 entries are shown. Times are multiplied by 1/1000 into the
            // seconds that FormatTime works in.
            for(i = 0; i < p_container.ranking.Length && i < 10; i++)
            {
                // foundMy records whether the player appears among the shown rows. Each matching
                // row also passes p_is_player as true.
                if(!foundMy && p_container.ranking[i].database_id == WebserviceController._databaseId)
                {
                    foundMy = true;
                }
                
                SetEntry(i, p_container.ranking[i].position, p_container.ranking[i].name, p_container.ranking[i].pilot_name, p_container.ranking[i].database_id == WebserviceController._databaseId, (p_container.ranking[i].time / 1000f));
            }
        }

        // The player's own row 10 is written only when the player was not among the shown rows, a
        // container arrived, the database id is 0 or more and the mode is not SEMANA. A negative
        // my_position becomes 0, which SetEntry prints as "- ".
        if(!foundMy && p_container != null && WebserviceController._databaseId >= 0 && mode != RankingScreenMode.SEMANA)
        {
            SetEntry(10, p_container.my_position >=0 ? (p_container.my_position) : 0, WebserviceController._name, WebserviceController.pilotName, true, (p_container.my_time / 1000f));
        }
    }

    public void SetEntry(int p_id, int p_position, string p_name, string p_nickname, bool p_is_player, float p_time)
    {
        TextField entry = _entry[p_id];
        // Row 10 is the last row. It is the only row that prints the position, for example
        // position 7 gives "7. " before the name. The marker moves only for player rows 0 to 9.
        bool isLast = p_id == _entry.Count - 1;
        if(p_is_player && !isLast)
        {
            _marker.x = entry.x - 35;
            _marker.y = entry.y - 4;
            _marker.visible = true;
        }

        string position = p_position <= 0 ? "- " : (p_position.ToString() + ". ");

        _timeEntry[p_id].text = FormatTime(p_time);
        // The friends mode also shows the real name before the pilot name.
        entry.text = (isLast ? position : string.Empty) + (mode == RankingScreenMode.AMIGO ? p_name + " - " : string.Empty) + p_nickname;
    }

    /// <summary>
    /// Traces 83.456 as follows. secs is 83 % 60 = 23. hund is (int)(60.456 * 100) = 6045, and 6045
    /// % 100 = 45. mins is 1. The result is "01:23:45". Minutes are not capped.
    /// </summary>
    private string FormatTime(float p_time)
    {
        int secs = (int)p_time % 60;
        int hund = ((int)(((p_time - secs) * 100)) % 100);
        int mins = (int)(p_time / 60);
        return (digit(mins) + ":" + digit(secs) + ":" + digit(hund));
    }

    private string digit(int p_num)
    {
        // Pads single digits with a zero, so 5 becomes "05". Values of 100 or more print in full.
        return p_num < 10 ? ("0" + p_num) : (p_num + string.Empty);
    }

    public void ClearEntry()
    {
        // The count 11 is fixed here and must match the number of rows built in the constructor.
        for(int i = 0; i < 11; i++)
        {
            _entry[i].text = string.Empty;
            _timeEntry[i].text = string.Empty;
        }

        _marker.visible = false;
    }

    protected override void OnUpdate()
    {
    }

    protected void OnButtonClick(BaseEvent p_event)
    {
        InterfaceEvent evt = p_event as InterfaceEvent;

        switch(evt.target.name)
        {
            case "amigo":
                mode = RankingScreenMode.AMIGO;
                break;
                
            case "geral":
                mode = RankingScreenMode.GERAL;
                break;

            case "semana":
                mode = RankingScreenMode.SEMANA;
                break;
                
            case "voltar":
                visible = false;
                break;

            case "filter_saopaulo":
                // Each filter case sets the clicked toggle false and the other two true, so
                // exactly one filter is off afterwards. No request or row is changed here.
                _filterXX.toggle = true;
                _filterRJ.toggle = true;
                _filterSP.toggle = false;
                break;

            case "filter_rio":
                _filterXX.toggle = true;
                _filterRJ.toggle = false;
                _filterSP.toggle = true;
                break;

            case "filter_undef":
                _filterXX.toggle = false;
                _filterRJ.toggle = true;
                _filterSP.toggle = true;
                break;
        }
    }
}
