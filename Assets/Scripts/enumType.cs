/// <summary>
/// Grid values of the cell kinds that blocks write into the grid, as generateLevelGrid gives them:
/// "04" air, "00" hard block, "0F" laser off, "1F" movable block.
/// </summary>
public enum enumType {
	air = 0,
	hardBlock = 4,
	laserOff = 9,
	movableBlock = 18
}
