// Supply-map tiles: 0..9 are supply levels, plus Map.DamagedRail on damaged rail; sources use
// Supply's images.
public enum Constant
{
	RailDisabled = Map.DamagedRail,
	Rail = Supply.PrimarySourceImage,
	RailSource = Supply.PrimarySourceDamageRailImage,
	Port = Supply.PortSourceImage,
	PortSource = Supply.PortSourceDamageRailmage,
	PortDisabled = Supply.PortSourceOutOfStockpileImage
}
