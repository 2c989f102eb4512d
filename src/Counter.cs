/*
 * Keeps an integer count and writes it into a text label as prefix, count, an optional "/total"
 * and an ending, then pulses the object's scale after each write while it is active. Only
 * takeAwayDigit and decrementCount clamp at zero. Prefix, ending and total setters do not refresh
 * the label, so they appear on the next count change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Counter : MonoBehaviour 
{
	public Text label;

	private int count;
	/// <summary>
	/// Only values above zero add the "/total" part, so the default -1 shows the bare count.
	/// </summary>
	private int total = -1; // общее количество, если такое будет задано
	private string prefix = string.Empty;
	private string end = string.Empty;

	// добавляем значение к счетчику
	public void addDigit( int digit )
	{
		count += digit;
		updateLabel();
	}

	// отнимаем значение от счетчика
	public void takeAwayDigit( int digit )
	{
		count -= digit;
		if (count < 0)
		{
			count = 0;
		}
		updateLabel();
	}
	
	
	// увеличиваем единицу
	public void incrementCount()
	{
		count++;
		updateLabel();
	}
	
	public void setCount( int _count )
	{
		// An unchanged value returns early, skipping both the label rewrite and the pulse.
		if (count == _count)
		{
			return;
		}
		count = _count;
		updateLabel();
	}
	
	// уменьшаем единицу
	public void decrementCount()
	{
		count--;
		if (count < 0)
		{
			count = 0;
		}
		updateLabel();
	}
	
	public int getCount()
	{
		return count;
	}

	public void setPrefix( string _pref )
	{
		prefix = _pref;
	}

	public void setEnd( string _end )
	{
		end = _end;
	}

	public void setTotal( int _total )
	{
		total = _total;
	}
	
	// обновляем значение лейбла
	private void updateLabel()
	{
		if (total > 0)
		{
			label.text = prefix + count.ToString() + "/" + total.ToString() + end;
		}
		else
		{
			label.text = prefix + count.ToString() + end;
		}

        // A coroutine cannot be started on an inactive object.
        if (gameObject.activeSelf)
        {
		    StartCoroutine("scaleCor");
        }
	}
	
	private IEnumerator scaleCor()
	{
		float startTime = Time.time;
		float duration = 0.13f;
		Vector3 toScale = new Vector3(1.2f, 1.2f, 1.2f);
		// Grows from 1 to 1.2 over 0.13 s, then shrinks back over another 0.13 s; at 0.065 s,
		// delta is 0.5 and the scale is 1.1.
		while (Time.time < startTime + duration)
		{
			float delta = (Time.time - startTime) / duration;
			transform.localScale = Vector3.Lerp(Vector3.one, toScale, delta );
			yield return new WaitForEndOfFrame();
		}
		startTime = Time.time;
		while (Time.time < startTime + duration)
		{
			float delta = (Time.time - startTime) / duration;
			transform.localScale = Vector3.Lerp(toScale, Vector3.one, delta );
			yield return new WaitForEndOfFrame();
		}
		// Snaps to exactly 1, since the last frame of the shrink loop may stop with delta below 1.
		transform.localScale = Vector3.one;
	}
}
