public enum RaceType
{
	SINGLE,
	HIREDGUN,
	CHAMPIONSHIP,
	SPONSORSHIP,
	QUICK,
	MULTIPLAYER,
	TESTNTUNE,
	// The career's heads-up races are made as SINGLE and their results read as CAREER.
	CAREER = SINGLE
}
