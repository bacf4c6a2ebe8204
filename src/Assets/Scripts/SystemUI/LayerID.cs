// Unity layer numbers of the project (GameObject.layer); Overlap01..10 are the layers KTUIMostTopWindow hands out to top windows.
public enum LayerID
{
	NotChange = -1,		// 変更しない
	Default = 0,
	TransparentFX = 1,
	IgnoreRaycast = 2,
	Water = 4,
	UI = 5,
	GUI = 8,
	Overlap01 = 20,
	Overlap02,
	Overlap03,
	Overlap04,
	Overlap05,
	Overlap06,
	Overlap07,
	Overlap08,
	Overlap09,
	Overlap10,
}
