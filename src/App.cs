/// <summary>
/// Gathers the game's shared services into static fields. The static constructor creates all of
/// them, in the listed order, the first time any member of App is used. Only after every field is
/// set does it initialise DebugEmptyLogger with log.txt and call Load on conf and then on def, so
/// anything those loads reach through App already exists. tv, pc, kakao and android are writable
/// and can be replaced later, with pc starting as null; the rest are readonly. am holds no instance
/// of its own and returns GoAtlasManager.Inst on each read.
/// </summary>
public static class App
{
	public static TempValue tv;

	public static readonly My my;

	public static readonly ServerData sv;

	public static readonly TutorialResources tr;

	public static readonly PatchTip pt;

	public static readonly Nmath math;

	public static readonly DB db;

	public static readonly UILocale ui_locale;

	public static readonly LemansProtocol lp;

	public static readonly ScreenManager sm;

	public static readonly ModalDlgManager mdm;

	public static readonly HidingObjectManager hom;

	public static readonly EventManager em;

	public static readonly CardUpgradeManager um;

	public static readonly AchieveManager acm;

	public static readonly CostInfo ci;

	public static readonly Loading loading;

	public static readonly NInput input;

	public static readonly Movie movie;

	public static readonly Sound sound;

	public static readonly Vibration vibration;

	public static readonly SeedRandom rand;

	public static readonly Conf conf;

	public static readonly Define def;

	public static readonly Prefab prefab;

	public static readonly Patch patch;

	public static readonly Fn fn;

	public static readonly Fomula fm;

	public static readonly Clock clock;

	public static readonly SlangFilter sp;

	public static NortatorContainer pc;

	public static readonly Crypto crypto;

	public static Kakao kakao;

	public static NAndroid android;

	public static readonly AtlasLoader loader;

	public static readonly DlgManager dm;

	public static readonly DailyEvent dem;

	public static GoAtlasManager am
	{
		get
		{
			return GoAtlasManager.Inst;
		}
	}

	static App()
	{
		App.tv = new TempValue();
		App.my = new My();
		App.sv = new ServerData();
		App.tr = new TutorialResources();
		App.pt = new PatchTip();
		App.math = new Nmath();
		App.db = new DB();
		App.ui_locale = new UILocale();
		App.lp = new LemansProtocol();
		App.sm = new ScreenManager();
		App.mdm = new ModalDlgManager();
		App.hom = new HidingObjectManager();
		App.em = new EventManager();
		App.um = new CardUpgradeManager();
		App.acm = new AchieveManager();
		App.ci = new CostInfo();
		App.loading = new Loading();
		App.input = new NInput();
		App.movie = new Movie();
		App.sound = new Sound();
		App.vibration = new Vibration();
		App.rand = new SeedRandom();
		App.conf = new Conf();
		App.def = new Define();
		App.prefab = new Prefab();
		App.patch = new Patch();
		App.fn = new Fn();
		App.fm = new Fomula();
		App.clock = new Clock();
		App.sp = new SlangFilter();
		App.pc = null;
		App.crypto = new Crypto();
		App.kakao = new Kakao();
		App.android = new NAndroid();
		App.loader = new AtlasLoader();
		App.dm = new DlgManager();
		App.dem = new DailyEvent();
		DebugEmptyLogger.Init("log.txt", true);
		App.conf.Load();
		App.def.Load();
	}
}
