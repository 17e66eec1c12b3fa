using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Player : MonoBehaviour
{
	//Variable Info
	[Header("Health:")]
	[Tooltip("The maximum health.")]
	[SerializeField]
	protected float maxHealth = 100;
	[Tooltip("This is the current state of health.")]
	public float currentHealth;
	[Tooltip("How long after being last hit, will the health begin to regenerate.")]
	public float healthReplenishmentTime = 5f;
	protected float tempHealthReplenishmentTime;
	[Tooltip("The speed at which the health will regenerate.")]
	public float healthReplenishmentSpeed = 3.45f;
	protected bool replenishHealth;

	[HideInInspector]
	public bool respawned;
	[Tooltip("The amount of damage the player will take from touching a laser.")]
	[SerializeField]
	protected float laserDamage = 2.25f;

    GameObject playerExplosion;
    public AudioClip explosionAudio;

	//Disable Behaviours on Death
	[SerializeField]
    protected Behaviour[] disableBehavioursOnDeath;
	[SerializeField]
    GameObject[] disableGameObjectsOnDeath;
    [HideInInspector]
    public string uIText;

    //Utility Text
	List<string> speeches = new List<string>();
	private float utilityTimer = 2;
	[Header("UtilityText:")]
	bool utilityTimerStart;
	float tempUtilityTimer;

	//Others
	[Header("Enemies Killed:")]
	private int enemiesKilled;
	//--------------------------------
	public float GetHealth()
	{
		return currentHealth / maxHealth;
	}

	protected bool _isDead;
	public bool isDead {
		get { return _isDead; }
		protected set { _isDead = value; }
	}
	//--------------------------------
	void Start()
	{
		currentHealth = maxHealth;

		//Find explosion
		playerExplosion = transform.GetChild(1).gameObject;

		//Set timer
		tempUtilityTimer = utilityTimer;
	}

	void Update()
    {
		//Update kills
        if(enemiesKilled != DataManager.EnemiesKilled)
        {
            enemiesKilled = DataManager.EnemiesKilled;
        }

		//Instantly kill player if k is pressed.
        if(Input.GetKeyDown(KeyCode.K))
			TakeDamage(10000);

		//Replenish health
		tempHealthReplenishmentTime -= Time.deltaTime;
		if(tempHealthReplenishmentTime < 0 && currentHealth <= maxHealth)
			currentHealth = Mathf.Min(currentHealth + Time.deltaTime * healthReplenishmentSpeed, maxHealth);

		//Utility Text Timer; after a certain amount of seconds, the text will be erased.
		if(utilityTimerStart)
		{
			tempUtilityTimer -= Time.deltaTime;
			if(tempUtilityTimer < 0)
			{
				uIText = null;
				utilityTimerStart = false;
			}
		}
    }

    public virtual void TakeDamage(float _amount)
	{
		tempHealthReplenishmentTime = healthReplenishmentTime; //reset health regenaration timer

        if (isDead) return; //if player is already dead, do not perform further functions

		//Remove health
		currentHealth -= _amount;

		//If player has less than 0 health after taking damage, perform the following
		if(currentHealth <= 0)
		{
			Die();
		}
	}

	protected virtual void Die()
	{
        GetComponent<Psychokinesis>().DisconnectPickup();
		isDead = true;
        //Sounds
        GetComponent<AudioSource>().PlayOneShot(explosionAudio);

        //Display Explosion
        playerExplosion.SetActive(true);

        //Disable Player
        SetBehavioursAndGameObjects(false);

		//Debug-messages
        Debug.Log(transform.name + " has been killed.");

        //Enable Camera on Player Death
        GameManager.instance.SetSceneCameraActive(true);

        //Respawn
        StartCoroutine(Respawn());

        //Deactivate zoom on player death
        if(GetComponent<PlayerController>().zooming)
        {
           	GetComponent<PlayerController>().Zoom(
           		GetComponent<PlayerController>().tempLookSensitivity, false
           		);
        }
	}

	IEnumerator Respawn()
	{
		Debug.Log("Respawning...");
		yield return new WaitForSeconds(GameManager.instance.respawnTime);
        
        //Disable Explosion
        playerExplosion.SetActive(false);

        //Display Player
        SetBehavioursAndGameObjects(true);

        //Set to Appropriate Spawn-point
        transform.position = GameManager.instance.transform.Find("SpawnPoints")
            .Find(DataManager.SpawnLocation).position;
        transform.rotation = GameManager.instance.transform.Find("SpawnPoints")
            .Find(DataManager.SpawnLocation).rotation;

        //Disable Camera on Player Respawn
        GameManager.instance.SetSceneCameraActive(false);

        isDead = false;
		respawned = true;
        Debug.Log(transform.name + " respawned.");
	}

	void SetBehavioursAndGameObjects(bool value)
	{
		if(value)
			currentHealth = maxHealth;

		GetComponent<PlayerController>().UIInstance.SetActive(value);
		for(int i = 0; i < disableBehavioursOnDeath.Length; i++)
		{
			disableBehavioursOnDeath[i].enabled = value;
		}

		for(int i = 0; i < disableGameObjectsOnDeath.Length; i++)
		{
			disableGameObjectsOnDeath[i].SetActive(value);
		}

		Collider _col = GetComponent<Collider>();
		if(_col != null)
			_col.enabled = value;
	}

	void OnTriggerEnter(Collider other)
	{
        if(other.tag == "SpawnPoint")
        	DataManager.SpawnLocation = other.name;
		
		//For the player to be damed(or kill) when colliding with water.
		if(other.tag == "Water")
			TakeDamage(100000);

		//Utility Texts
		if(other.tag == "SpeechPoint" && !speeches.Contains(other.gameObject.name))
		{
			speeches.Add(other.gameObject.name);
			uIText = other.gameObject.GetComponent<UtilityText>().GetText();
		}

        if(other.tag == "LevelComplete")
        {
            GetComponent<PlayerController>().playerUI.LevelComplete();
        }
	}

	//When exiting the collision box of the text, the timer begins
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "SpeechPoint")
		{
			tempUtilityTimer = utilityTimer;
			utilityTimerStart = true;
		}
	}

	//Laser damage
	protected void OnTriggerStay(Collider other)
	{
		if(other.tag == "Laser")
			TakeDamage(laserDamage);
	}
}
