/// <summary>
/// Counts the time and the deaths of the level being played.
/// </summary>
public class ScoreManager
{
	float seconds;
	int deaths;
	bool running;

	public void Begin()
	{
		running = true;
	}

	public void AddTime(float _seconds)
	{
		if (running)
			seconds += _seconds;
	}

	public void AddDeath()
	{
		if (running)
			deaths++;
	}

	public void Stop()
	{
		running = false;
	}

	public void Restart()
	{
		seconds = 0;
		deaths = 0;
		running = true;
	}

	public LevelScore GetScore()
	{
		LevelScore score = new LevelScore();
		score.targetSeconds = seconds;
		score.targetDeaths = deaths;
		return score;
	}
}
