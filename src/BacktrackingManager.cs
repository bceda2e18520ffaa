/*
 * Lists every combination of a given size drawn from a string's characters, keeping their original
 * order, and passes the list to a callback once the synchronous search ends. Both entry points
 * reset the shared state, then back fills st slot by slot while check keeps the chosen indices
 * strictly increasing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BacktrackingManager : Singleton<BacktrackingManager>
{
	private int maxK;
	private int[] st;
	private string letters;
	private List<string> solution;
	
	public void GenerateSolutions(string _letters, int _count, Action<List<string>> _onCompletion){
		solution = new List<string>();
		this.letters=_letters;
		this.maxK = letters.Length;
		// Slots are 1-based; slot 0 stays -1 and is never read.
		st=new int[letters.Length+1];
		for(int i=0;i<st.Length;i++)
		{
			st[i]=-1;
		}
		back(1, _count);
		_onCompletion.Fire(solution);
	}

	public void GenerateSolutions(string _letters, int _min, int _max, Action<List<string>> _onCompletion){
		solution = new List<string>();
		this.letters=_letters;
		this.maxK = _letters.Length;
		st=new int[letters.Length+1];
		for(int i=0;i<st.Length;i++)
		{
			st[i]=-1;
		}
		for(int i = _min; i <= _max; i++){
			back(1, i);
		}
		_onCompletion.Fire(solution);
	}
	
	//adds the current combination to the solutions
	private void writeSolution(int _max){
		string newWord= string.Empty;
		for(int i=1;i<=_max;i++)
		{
			newWord += letters[st[i]];
		}
		solution.Add (newWord);
	}
	
	//check function
	private bool check(int _k)
	{
		for(int i=1;i<_k;i++)
		{
			//if the values are same
			if(st[i]==st[_k])
			return false;
			//if the current value is not larger
			if(st[i]>st[_k])
			return false;
		}
		return true;
	}
	
	//Recursive Back Tracking back function
	private void back(int _k, int _max){
		for(int i=0;i<maxK;i++)
		{
			st[_k]=i;
			if(check(_k)==true)
			{
				if(_k>=_max)
					writeSolution(_max);
				else
					back(_k+1, _max);
			}
		}
	}
}
