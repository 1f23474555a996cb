using UnityEngine;

public class BarnacleController : MonoBehaviour
{
	public Animator barnacle1;
	public Animator barnacle2;

	ParticleSystem psBubble1;
	ParticleSystem psBubble2;

	float delayBarc1;
	float delayBarc2;

	// Use this for initialization
	void Start ()
	{
		delayBarc1 = Random.Range(1f, Random.Range(4f, 10f));
		delayBarc2 = Random.Range(2f, Random.Range(4f, 10f));

		psBubble1 = barnacle1.gameObject.GetComponentInChildren<ParticleSystem>();
		psBubble2 = barnacle2.gameObject.GetComponentInChildren<ParticleSystem>();

		if (null != psBubble1)
		{
			psBubble1.Stop();
		}

		if (null != psBubble2)
		{
			psBubble2.Stop();
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
	  
		if (delayBarc1 > 0)
		{

			delayBarc1 -= Time.deltaTime;
	    
			if (delayBarc1 < Time.deltaTime)
			{

				if (null != psBubble1)
				{
					if (psBubble1.isStopped)
					{
						psBubble1.Play(true);

						if (null != barnacle1)
						{
							barnacle1.Play("Pops", -1, 0f);
						}
					}
				}

				delayBarc1 = Random.Range(1f, Random.Range(4f, 10f));
			}
		}


		if (delayBarc2 > 0)
		{

			delayBarc2 -= Time.deltaTime;
	    
			if (delayBarc2 < Time.deltaTime)
			{
	      
				if(null!=psBubble2)
				{
					if (psBubble2.isStopped)
					{
						psBubble2.Play(true);

						if (null != barnacle2)
						{
							barnacle2.Play("Pops", -1, 0f);
						}
					}
				}

				delayBarc2 = Random.Range(2f, Random.Range(4f, 10f));
			}
		}
	}
}
