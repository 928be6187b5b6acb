/*
 * Plays an end-of-stage reward report as a state machine driven by Update. showReport clears the
 * text and drops the panel below its rest position. Each init method then switches stage, moves
 * the finished line into lastLines and sets up the next counter. Kills are counted one head price
 * at a time, then the crit bonus and the total tick up. The total is paid once, and a closing line
 * names a title from the body-count table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardsScreen : MonoBehaviour
{

			/// <summary>
			/// Stays -1 until showReport runs; no stage code is -1, so Update only redraws the text
			/// until then.
			/// </summary>
			int				reportState				= -1;
			int				reportEnters			= 0;
			int				reportKillCount 		= 1;
			int				reportCritBonus 		= 2;
			int				reportTotal 			= 3;
			int				reportBodycountJoke		= 4;
	public	Text			text					;
			string			lastLines				= "";
			string			currentLine				= "";
			string			tempText				;
			Vector3			originalPos				;
			/// <summary>
			/// Parallel lists: index i pairs a kill threshold with its title, added in ascending
			/// order so the title search can walk them backwards.
			/// </summary>
			List<int>		bodyCountNums			= new List<int>();
			List<string>	bodyCountNames			= new List<string>();
			/// <summary>
			/// numKills counts down to zero while the kill line animates, numKillsFinal keeps the
			/// starting count for the title lookup, and numKillsResult gains one head price per
			/// counted kill.
			/// </summary>
			int				numKills				;
			int				numKillsFinal			;
			float			numKillsResult			;
			MainGame		main					;
			float			interval				;
	public	GameObject		goButton				;
			float			critBonusTotal			;
			float			critBonusCurrentCount	;
			float			finalRewardMax			;
			float			finalRewardCurrent		;


	void		bodyCountRefsAdd				( int bodyCount, string title )											{
		bodyCountNums.Add( bodyCount );
		bodyCountNames.Add( title );
	}

	void Awake () 																								{
		originalPos				= transform.position;

		bodyCountRefsAdd		(0,		"(...)" 					);
		bodyCountRefsAdd		(1,		"Detective John Kimble" 	);
		bodyCountRefsAdd		(3,		"Kindergarten Cop" 			);
		bodyCountRefsAdd		(12,	"Mad Max 3" 				);
		bodyCountRefsAdd		(20,	"Die Hard" 					);
		bodyCountRefsAdd		(23,	"Terminator 2"				);
		bodyCountRefsAdd		(25,	"Demolition Man" 			);
		bodyCountRefsAdd		(26,	"Tony Montana" 				);
		bodyCountRefsAdd		(30,	"Leonidas" 					);
		bodyCountRefsAdd		(34,	"Robocop" 					);
		bodyCountRefsAdd		(41,	"The Terminator" 			);
		bodyCountRefsAdd		(44,	"Max Max 2" 				);
		bodyCountRefsAdd		(52,	"Eraser" 					);
		bodyCountRefsAdd		(57,	"Goldeneye" 				);
		bodyCountRefsAdd		(59,	"Braddock" 					);
		bodyCountRefsAdd		(64,	"Predator" 					);
		bodyCountRefsAdd		(67,	"Rambo II" 					);
		bodyCountRefsAdd		(71,	"True Lies" 				);
		bodyCountRefsAdd		(77,	"Total Recall" 				);
		bodyCountRefsAdd		(81,	"John Matrix" 				);
		bodyCountRefsAdd		(84,	"Raiders of the Lost Ark" 	);
		bodyCountRefsAdd		(88,	"Commando"					);
		bodyCountRefsAdd		(91,	"You only live twice" 		);
		bodyCountRefsAdd		(95,	"Kill Bill" 				);
		bodyCountRefsAdd		(96,	"The Punisher" 				);
		bodyCountRefsAdd		(119,	"Akira" 					);
		bodyCountRefsAdd		(127,	"Rambo III" 				);
		bodyCountRefsAdd		(175,	"Dawn of the dead" 			);
		bodyCountRefsAdd		(256,	"Starship troopers" 		);
	}

	void Start(){}

    void initEnter																								()	{
		goButton.SetActive( false );
		reportState			= reportEnters;
		// Starts the panel 10 units down its local Y so the entering stage can ease it back.
		transform.Translate( 0, -10, 0 );
	}

    void initKillCount																							()	{
		reportState			= reportKillCount;
		numKills			= BodyCounter.getBodyCount();
		if ( numKills <= 0 )																{
			close();
		}
		numKillsFinal		= numKills;
		interval			= 0.5f;
		numKillsResult		= 0;
		// The first line shows the full count with a result of 0; e.g. 5 kills at a head price of
		// 10 reads "Kills 5x10 = 0".
		currentLine			= "Kills " +numKills+ "x" +BodyCounter.headPrice+ " = "+numKillsResult;
	}

	void initCritBonus																							()	{
		reportState			= reportCritBonus;
		interval			= 0.5f;
		lastLines			+= currentLine +"\n";
		critBonusCurrentCount= 0;
		// Bonus scales with the kill money; e.g. a crit value of 20 with 500 earned gives 20 * 0.5
		// = 10.
		critBonusTotal		= BodyCounter.getCritBonus() * ( numKillsResult * .001f );
	}

	void initShowTotal																							()	{
		reportState			= reportTotal;
		lastLines			+= currentLine +"\n";
		finalRewardMax		= critBonusCurrentCount + numKillsResult;
		finalRewardCurrent	= 0;
		interval			= 1;
	}

	void initBodyCountJoke																						()	{
		lastLines			+= currentLine +"\n";
		currentLine			= "";
		reportState			= reportBodycountJoke;
		// currentLine is now empty, so this adds a blank row before the title line.
		lastLines			+= currentLine +"\n";
		goButton.SetActive( true );
		// Takes the highest threshold the final count strictly exceeds; e.g. 25 kills passes 23
		// but not 25. A count of 0 matches nothing and adds no line.
		for ( int i = bodyCountNums.Count - 1; i >= 0; i-- )												{
			if ( numKillsFinal > bodyCountNums[i] )															{
				lastLines	+= "Kill level: more than " +bodyCountNames[i];
				break;
			}
		}
	}

	void getRewardMoney																							()	{
		GameData.addPlayerMoney( finalRewardCurrent );
		BodyCounter.reset();
	}

	void playCountSound																							()	{
		SoundPlayer.playLetterSound();
	}

	void Update																									()	{
		// interval falls every frame in every stage, but only the kill-count stage reads it.
		interval-= Time.deltaTime;

		if ( reportState == reportEnters )																	{
			transform.position = Vector3.Lerp( transform.position, originalPos, Time.deltaTime * 3.5f );
			// The per-frame lerp never quite arrives, so the panel is snapped to rest within 0.2
			// units.
			if ( Vector3.Distance( transform.position, originalPos ) < 0.2f )								{ 
				transform.position = originalPos; 
				initKillCount();
			}
		}																									else
		if ( reportState == reportKillCount )																{
			// The first step waits 0.5 s, later steps 0.025 s apart, then a 1 s pause before the
			// crit stage.
			if ( interval < 0 )																				{
				if ( numKills > 0 )																			{
					numKills--;
					numKillsResult += BodyCounter.headPrice;

					currentLine		= "Kills " +numKills+ "x" +BodyCounter.headPrice+ " = "+numKillsResult;
					playCountSound();

					if ( numKills > 0 )																		{
						interval	= .025f;
					}																						else	{
						interval	= 1;
					}
				}																							else
					initCritBonus();
			}
		}																									else
		if ( reportState == reportCritBonus )																{
			// Counts up 50 per second and clamps on arrival; a total of 0 still passes this test
			// once and moves on next frame.
			if ( critBonusCurrentCount <= critBonusTotal	)													{
				critBonusCurrentCount += Time.deltaTime * 50f;
				playCountSound();
				currentLine		= "Crit Bonus = " + Mathf.Ceil( critBonusCurrentCount );
				if ( critBonusCurrentCount >= critBonusTotal )												{
					critBonusCurrentCount = critBonusTotal;
					initShowTotal();
				}
			}
		}																									else
		if ( reportState == reportTotal )																	{
			if ( finalRewardCurrent < finalRewardMax )														{
				// 250 per second, so a total of 500 takes about 2 seconds.
				finalRewardCurrent += Time.deltaTime * 250;
				playCountSound();
				currentLine		= "Reward = $" + Mathf.Ceil( finalRewardCurrent );
				if ( finalRewardCurrent >= finalRewardMax )													{
					finalRewardCurrent = finalRewardMax;
					getRewardMoney();
					initBodyCountJoke();
				}
			}
		}
		text.text				= lastLines + currentLine;
	}

	/// <summary>
	/// Restarts the report from the entering stage; main is kept so close can hand control back.
	/// </summary>
	public void showReport																						( MainGame main )		{
		lastLines				= "";
		initEnter();
		this.main				= main;
	}

	public void	 close																							(  )		{
		main.closeRewards();
		gameObject.SetActive( false );
	}
}
