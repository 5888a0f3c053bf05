/// <summary>
/// Creates one instance of each game screen and registers five of them with the base container
/// under TubeRaceScreenId keys: main, vehicle select, track select, help and score. The register
/// form is added only as a plain child, so it has no screen id.
/// </summary>
public class TubeRaceScreenContainer : com.branevia.ui.component.ScreenContainer {
    public MainScreen main;    
    public RegisterFormScreen register;
    public VehicleSelectScreen vehicle;
    public TrackSelectScreen track;
    public ScoreScreen score;
    public HelpScreen help;

    public TubeRaceScreenContainer() : base()
    {        
        main = new MainScreen();
        register = new RegisterFormScreen();
        vehicle = new VehicleSelectScreen();
        score = new ScoreScreen();
        track = new TrackSelectScreen();
        help = new HelpScreen();
                
        this.AddScreen(TubeRaceScreenId.MAIN, main);
        this.AddScreen(TubeRaceScreenId.SELECT_CAR, vehicle);
        this.AddScreen(TubeRaceScreenId.SELECT_TRACK, track);
        this.AddScreen(TubeRaceScreenId.HELP, help);
        this.AddScreen(TubeRaceScreenId.SCORE, score);
        
        this.AddChild(register);
    }
}
