/*
 * Builds one track segment as a row of static scene instances laid out across the Z axis: road in
 * the centre, then sidewalks, grass and hills mirrored on both sides, plus randomly scattered
 * trees and street objects. Each Add method only instantiates and queues nodes in a list. Update
 * then attaches them as children, so the nodes enter the scene tree only after Update is called.
 */
using Godot;
using System;
using System.Collections;
using System.Linq;

namespace Racing.Scripts
{
    public partial class Chunk : Node3D
    {
        private readonly Random _random = new Random();

        /// <summary>
        /// Holds the instantiated nodes until Update adds them; every entry must be a Node3D for
        /// the foreach cast there.
        /// </summary>
        private readonly ArrayList _objects = new ArrayList();

        public void AddRoad(PackedScene roadScene)
        {
            StaticBody3D road = (StaticBody3D)roadScene.Instantiate();

            road.Position = new Vector3(0, 0, 0);
            road.Rotation = new Vector3(0, 0, 0);

            _objects.Add(road);
        }
        public void AddSideWalk(PackedScene sidewalkScene)
        {
            StaticBody3D sidewalk = (StaticBody3D)sidewalkScene.Instantiate();

            // Sidewalks sit slightly raised at ±4.5, grass at ±9 and hills at ±16, so the layers
            // line up outward from the road.
            sidewalk.Position = new Vector3(0, 0.05f, 4.5f);
            _objects.Add(sidewalk);

            sidewalk = (StaticBody3D)sidewalkScene.Instantiate();

            sidewalk.Position = new Vector3(0, 0.05f, -4.5f);
            _objects.Add(sidewalk);
        }
        public void AddGrass(PackedScene grassScene)
        {
            StaticBody3D grass = (StaticBody3D)grassScene.Instantiate();

            grass.Position = new Vector3(0, 0, 9);
            _objects.Add(grass);

            grass = (StaticBody3D)grassScene.Instantiate();

            grass.Position = new Vector3(0, 0, -9);
            _objects.Add(grass);
        }
        public void AddHills(PackedScene hillsScene)
        {
            StaticBody3D hills = (StaticBody3D)hillsScene.Instantiate();

            hills.Position = new Vector3(0, -0.2f, 16);
            _objects.Add(hills);

            hills = (StaticBody3D)hillsScene.Instantiate();

            hills.Position = new Vector3(0, -0.2f, -16);
            // The negative-side hills are turned 180 degrees to mirror the positive side.
            hills.Rotation = new Vector3(0, Mathf.DegToRad(180), 0);
            _objects.Add(hills);
        }

        public void AddTree(params PackedScene[] treeScenes)
        {
            // Places 1 to 5 trees per side in the band X −2..2, Z 7..11 (and −11..−7), at least
            // 1.7 apart.
            GenerateRandom(1, 5, 1.7f, new Vector2(2, 7), new Vector2(-2, 11), treeScenes);
            GenerateRandom(1, 5, 1.7f, new Vector2(2, -7), new Vector2(-2, -11), treeScenes);
        }
        public void AddStreets(params PackedScene[] streetScene)
        {
            // Places 0 or 1 street object per side, inside the thin band Z 3.7..4.5 over the
            // sidewalk.
            GenerateRandom(0, 1, 1.5f, new Vector2(2, 3.7f), new Vector2(-2, 4.5f), streetScene);
            GenerateRandom(0, 1, 1.5f, new Vector2(2, -3.7f), new Vector2(-2, -4.5f), streetScene);

        }


        /// <summary>
        /// The corner vectors' Y component is used as the Z coordinate; the corners may be given in
        /// any order, since the min and max are taken per axis.
        /// </summary>
        private void GenerateRandom(int minAmount, int maxAmount, float minDistance, Vector2 corner1, Vector2 corner2, params PackedScene[] objects)
        {

            // The upper bound of Next is exclusive, so adding 1 makes maxAmount reachable.
            int amount = _random.Next(minAmount, maxAmount + 1);
            var points = new System.Collections.Generic.List<Vector3>(amount);

            float minX = Mathf.Min(corner1.X, corner2.X);
            float maxX = Mathf.Max(corner1.X, corner2.X);
            float minZ = Mathf.Min(corner1.Y, corner2.Y);
            float maxZ = Mathf.Max(corner1.Y, corner2.Y);

            int attempts = 0;
            // Uses rejection sampling capped at 100 tries, so a crowded area can yield fewer
            // points than amount, or none.
            while (points.Count < amount && attempts < 100)
            {
                float x = (float)(_random.NextDouble() * (maxX - minX) + minX);
                float z = (float)(_random.NextDouble() * (maxZ - minZ) + minZ);
                var newPoint = new Vector3(x, 0, z);

                bool valid = points.All(existingPoint =>
                    newPoint.DistanceTo(existingPoint) >= minDistance
                );

                if (valid)
                {
                    points.Add(newPoint);
                }
                attempts++;
            }

            foreach (var item in points)
            {
                // Each point gets a randomly chosen scene, so the scene array must hold at least
                // one entry whenever any point was generated.
                StaticBody3D tree = (StaticBody3D)objects[_random.Next(objects.Length)].Instantiate();

                tree.Position = item;
                tree.Rotation = new Vector3(0, _random.Next(0, 360), 0);

                _objects.Add(tree);
            }


        }

        public void Update()
        {
            // Attaches every queued node to this chunk; positions set earlier are therefore
            // relative to the chunk.
            foreach (Node3D node in _objects)
            {
                AddChild(node);
            }
        }

    }
}
