/*
 * Tracks which layers count as connected to one layer: the layer always matches itself, and other
 * layers are appended once each into a fixed array whose unused slots hold -1.
 */
using UnityEngine;

public class IsoData {
	private int lastConnectedLayerIndex;
	public int[] connectedLayers = new int[1024];
	private int layer = -1;

	public IsoData(int layer) {
		this.layer = layer;
		for(int i=0; i<connectedLayers.Length; i++) {
			connectedLayers[i] = -1;
		}
	}

	internal void addConnectedLayer(int isoLayer) {
		if(isConnectedTo(isoLayer)) {
			return;
		}
		connectedLayers[lastConnectedLayerIndex] = isoLayer;
		lastConnectedLayerIndex++;
	}

	internal bool isConnectedTo(int isoLayer) {
		if(layer==isoLayer) {
			return true;
		}
		for(int i=0; i<lastConnectedLayerIndex; i++) {
			if(connectedLayers[i]==isoLayer) {
				return true;
			}
		}
		return false;
	}
}
