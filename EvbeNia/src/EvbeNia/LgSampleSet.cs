/*
 * Holds a fixed number of Vector2 samples in a ring buffer and gives their average, per-component
 * minimum and maximum, and average step. AddToDataSets overwrites the oldest slot and wraps, and
 * the statistics read the whole array whether or not every slot has been written.
 */
using UnityEngine;

namespace EvbeNia{
public class LgSampleSet: LgBaseClass{
	
	Vector2[] samples;
	int index;
	
	public LgSampleSet(int maxSamples){
		samples = new Vector2[maxSamples]; 
		index = 0;	
	}
	public void InitDataSets(Vector2 thisData){
		for (int i = 0; i <samples.Length; i++){
			// Writing once per slot fills every entry and leaves index back where it began.
			AddToDataSets( thisData );
		}
		 
	}
	public void AddToDataSets(Vector2 thisData){
		samples[index] = thisData;
		index++;
		if (index >= samples.Length){ index = 0; }
	}
	
	public int GetSampleSize(){
		return samples.Length;
	}
	public void ResetDataSets(){
		for (int i = 0; i < samples.Length; i++){
			// Only the values are cleared; index keeps its place, so the next add continues the
			// ring from there.
			samples[i] = Vector2.zero;	
		}
	}
	
	public Vector2 GetV2Average ()	{	
		
		Vector2 ret = Vector2.zero;
		
		for (int i = 0; i < samples.Length; i++){
			ret += samples[i];	
		}
		// Divides by the capacity, not by the number of adds, so zeroed slots pull the result
		// down; capacity 4 with one add of (4,0) gives (1,0).
		ret /= samples.Length;
		return ret;
	}
	
	public Vector2 GetMinSample(){	
		DebugAssert(samples != null && samples.Length > 0, "Not enough data in samples array");
		
		Vector2 ret = samples[0];
		
		for (int i = 1; i < samples.Length; i++){
			// x and y are compared separately, so the result may match no single sample; (1,5) and
			// (3,2) give a minimum of (1,2).
			if ( samples[i].x < ret.x ) { ret.x = samples[i].x; }
			if ( samples[i].y < ret.y ) { ret.y = samples[i].y; }
		}
		return ret;
	}
	
	public Vector2 GetMaxSample(){	
		DebugAssert(samples != null && samples.Length > 0, "Not enough data in samples array");
		
		Vector2 ret = samples[0];
		
		for (int i = 1; i < samples.Length; i++){
			if ( samples[i].x > ret.x ) { ret.x = samples[i].x; }
			if ( samples[i].y > ret.y ) { ret.y = samples[i].y; }
		}
		return ret;
	}
	
	public Vector2 GetAverageSampleDelta(){	
		
		// The loop's deltas sum to last minus first, so the result is that span divided by
		// the count; for samples (0,0),(1,0),(2,0) it gives (0.67,0).
		Vector2 ret = Vector2.zero;

		for (int i = 1; i < samples.Length; i++){
			ret += samples[i] - samples[i-1];
		}
		ret.x = ret.x / samples.Length;
		ret.y = ret.y / samples.Length;
		
		return ret;
	}
}
}
