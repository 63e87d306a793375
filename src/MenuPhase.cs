/// <summary>
/// Menu state kept by GeneralManager; CancelButton acts on it.
/// </summary>
public enum MenuPhase {
	Bootup,
	Title,
	Options,
	Vehicle,
	Stage,
	Game,
	Paused
}
