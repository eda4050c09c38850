/*
 * Keeps a sliding window of 41 road-and-scenery chunks along the X axis around the player. The
 * window is built in _Ready and shifted by at most one chunk per frame as the player moves. The
 * list stays ordered by position, so its middle element (index ChunkDepth) is the reference for
 * the check. Each shift frees the chunk at one end and generates a new one beyond the other end.
 */
using System.Collections.Generic;
using System.Linq;
using Godot;

namespace Racing.Scripts;

public partial class World : Node3D
{
	private PackedScene _roadScene = ResourceLoader.Load<PackedScene>("res://Objects/Road.tscn");
	private PackedScene _sidewalkScene = ResourceLoader.Load<PackedScene>("res://Objects/Sidewalk.tscn");
	private PackedScene _grassScene = ResourceLoader.Load<PackedScene>("res://Objects/Grass.tscn");
	private PackedScene _hillsScene = ResourceLoader.Load<PackedScene>("res://Objects/Hills.tscn");
	private PackedScene _tree1Scene = ResourceLoader.Load<PackedScene>("res://Objects/Tree1.tscn");
	private PackedScene _tree2Scene = ResourceLoader.Load<PackedScene>("res://Objects/Tree2.tscn");
	private PackedScene _hydrantScene = ResourceLoader.Load<PackedScene>("res://Objects/Hydrant.tscn");
	private CharacterBody3D _player;
	private readonly LinkedList<Chunk> _chunks = new();
	
	private static int ChunkDepth => 20;
	private static int ChunkSize => 7;
	
	public override void _Ready()
	{
		base._Ready();
		_player = GetParent().GetNode<CharacterBody3D>("Player");
		
		for (int i = 0; i < ChunkDepth * 2 + 1; i++)
		{
			// i - ChunkDepth + 1 runs from -19 to 21, so the middle chunk starts at index 1, at X
			// = 7.
			_chunks.AddLast(GenerateChunk(i-ChunkDepth + 1));
		}
	}
	
	public override void _Process(double delta)
	{
		CheckPlayerPosition();
	}

	private void CheckPlayerPosition()
	{
		var playerPos = _player.Position.X;
		var middleChunk = _chunks.ElementAt(ChunkDepth);
		// Passing beyond the middle chunk's [X, X + 7] span shifts the window forward.
		if (playerPos > middleChunk.Position.X + ChunkSize)
		{
			var firstChunk = _chunks.ElementAt(0);
			_chunks.RemoveFirst();
			firstChunk.QueueFree();
			// With middle X = 7, the new index is 7/7 + 21 = 22, one past the last chunk (21);
			// going backward gives 1 - 21 = -20.
			_chunks.AddLast(GenerateChunk((int)middleChunk.Position.X / ChunkSize + ChunkDepth + 1));
		} else if (playerPos < middleChunk.Position.X)
		{
			var lastChunk = _chunks.ElementAt(_chunks.Count - 1);
			_chunks.RemoveLast();
			lastChunk.QueueFree();
			_chunks.AddFirst(GenerateChunk((int)middleChunk.Position.X / ChunkSize - ChunkDepth - 1));
		}
	}

	private Chunk GenerateChunk(int position)
	{
		var chunk = new Chunk();
		// The argument is a chunk index, scaled by ChunkSize to get a world X.
		chunk.Position = new Vector3(position * ChunkSize, 0, 0);
		chunk.AddRoad(_roadScene);
		chunk.AddSideWalk(_sidewalkScene);
		chunk.AddGrass(_grassScene);
		chunk.AddHills(_hillsScene);
		chunk.AddTree([_tree1Scene, _tree2Scene]);
		chunk.AddStreets([_hydrantScene]);
		chunk.Update();
		AddChild(chunk);
		return chunk;
	}
}
