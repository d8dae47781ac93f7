using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class BelviriaPlatformMgr : MonoBehaviour {

	// Tile ID Const
	public const int TILE_TYPE_GROUND				= 0;
	public const int TILE_TYPE_OBJECT				= 1;

	// Tile Const
	public const int TILE_WALL						= 0;
	public const int TILE_GROUND					= 1;
	public const int TILE_SOLID						= 2;
	public const int TILE_HOLE						= 3;
	public const int TILE_ARROW_LEFT				= 4;
	public const int TILE_ARROW_UP					= 5;
	public const int TILE_ARROW_RIGHT				= 6;
	public const int TILE_ARROW_DOWN				= 7;
	public const int TILE_PORTAL					= 8;
	public const int TILE_BRIDGE_VERTICAL			= 9;
	public const int TILE_BRIDGE_HORIZONTAL			= 10;
	public const int TILE_SOLID_ARROW_LEFT			= 11;
	public const int TILE_SOLID_ARROW_UP			= 12;
	public const int TILE_SOLID_ARROW_RIGHT			= 13;
	public const int TILE_SOLID_ARROW_DOWN			= 14;
	public const int TILE_MAGNET					= 15;

	// Object Const
	public const int OBJECT_EMPTY					= 0;
	public const int OBJECT_ITEM					= 1;
	public const int OBJECT_COIN					= 2;
	public const int OBJECT_CHARACTER				= 3;
	public const int OBJECT_CHARACTER_CONFUSED		= 4;

	// Direction
	public const int DIR_UP							= 0;
	public const int DIR_RIGHT						= 1;
	public const int DIR_DOWN						= 2;
	public const int DIR_LEFT						= 3;

	//-----------------------------------------------//

	public static BelviriaPlatformMgr core;
	public Vector2 tileSpawnOffset;
	public int curRowLength, curColLength;

	[Header("Containers")]
	public Transform tileContainer;
	public Transform objectContainer;

	private BelviriaPlatformTile[][] allSpawnedTiles;
	private BelviriaTileObject[][] allSpawnedObjects;
	private Transform[][] allSpawnedPlaceHolder;
	private PathologicalGames.SpawnPool gamePool;
	private SOTilePack currentTilePack;

	public BelviriaPlatformEditor platformEditor;

	private float tileSize = 0.99f;

	//-----------------------------------------------//

	void Awake() {

		core = this;

		if(this.gamePool == null) {
			this.gamePool = PoolManager.Pools["Game"];
		}
	}

	public void ResetParameters() {

	}

	public void GenerateLevelPlaceHolderBlock(int totalRow, int totalCol, Transform placeholderTile, TweenCallback animFinishCallback = null) {

		curRowLength = totalRow;
		curColLength = totalCol;

		allSpawnedPlaceHolder = new Transform[curRowLength][];
		allSpawnedTiles = new BelviriaPlatformTile[curRowLength][];
		allSpawnedObjects = new BelviriaTileObject[curRowLength][];


		for(int i = 0; i < totalRow; i++) {
			int startRow = totalRow - 4;
			int startColumn = totalCol - 4;

			if(startRow < 0) { startRow = 0; }
			if(startColumn < 0) { startColumn = 0; }

			if(totalCol > 0) {
				allSpawnedPlaceHolder[i] = new Transform[curColLength];
				allSpawnedTiles[i] = new BelviriaPlatformTile[curColLength];
				allSpawnedObjects[i] = new BelviriaTileObject[curColLength];

				for(int j = 0; j < curColLength; j++) {
					Transform placeHolderTf = null;
					placeHolderTf = SpawnPlaceHolder(placeholderTile);

					if(placeHolderTf != null) {
						BelviriaPlatformTile placeHolderTile = placeHolderTf.GetComponent<BelviriaPlatformTile>();
						if(placeHolderTile != null) {
							placeHolderTile.tileRow = i;
							placeHolderTile.tileCol = j;
							placeHolderTile.tileIndex = (i * curColLength) + j;

							// set spawn position
							Vector3 spawnPos = Vector3.zero;
							spawnPos.x = (tileSpawnOffset.x + ((float)j * tileSize) - (curColLength * tileSize * 0.5f)) + tileSize * 0.5f;
							spawnPos.y = ((tileSpawnOffset.y - ((float)i * tileSize)) + (curRowLength * tileSize * 0.5f)) + tileSize * 0.5f;
							spawnPos.y += 0.45f;	// temp offset

							spawnPos.z = spawnPos.y;
							placeHolderTf.position = spawnPos;

							// set parent as tileContainer
							placeHolderTf.SetParent(tileContainer, false);

							// add to allSpawnedPlaceHolder array
							allSpawnedPlaceHolder[i][j] = placeHolderTf;
						}
					}
				}
			}
		}
	}

	public void GenerateLevel(string levelData, string objectData, TweenCallback animFinishCallback = null) {
		if(levelData == string.Empty || objectData == string.Empty) { return; }

		string[] tileValues;
		string[] objValues;

		if(levelData.Contains("~")) {
			tileValues = levelData.Split('~');
		} else {
			tileValues = new string[] {levelData};
		}

		if(objectData.Contains("~")) {
			objValues = objectData.Split('~');
		} else {
			objValues = new string[] {objectData};
		}

		curRowLength = tileValues.Length;

		if(curRowLength > 0) {
			bool needLoadNewTileSet = true;
			string characterID = string.Empty;

			BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
			if(savePlayer != null) {
				characterID = savePlayer.usedCharacterID;
			}

			if(BelviriaGameData.currentTryCharacterID != string.Empty) {
				characterID = BelviriaGameData.currentTryCharacterID;
				BelviriaGameData.currentTryCharacterID = string.Empty;
			}

			if(this.platformEditor.IsActive) {
				characterID = BelviriaGameData.allUnitData[0].unitID;
			}

			if(currentTilePack != null) {
				if(currentTilePack.packID == characterID) {
					needLoadNewTileSet = false;
				} else {
					Resources.UnloadAsset(currentTilePack);
				}
			}

			if(needLoadNewTileSet) {
				currentTilePack = BelviriaResource.instance.GetTilePack(characterID);
			}

			allSpawnedTiles = new BelviriaPlatformTile[curRowLength][];
			allSpawnedObjects = new BelviriaTileObject[curRowLength][];

			for(int i = 0; i < curRowLength; i++) {
				string[] colTileValue;
				string[] colObjValue;

				if(tileValues[i].Contains(",")) {
					colTileValue = tileValues[i].Split(',');
				} else {
					colTileValue = new string[] {tileValues[i]};
				}

				if(objValues[i].Contains(",")) {
					colObjValue = objValues[i].Split(',');
				} else {
					colObjValue = new string[] {objValues[i]};
				}

				curColLength = colTileValue.Length;

				int startRow = curRowLength - 4;
				int startColumn = curColLength - 4;

				if(startRow < 0) { startRow = 0; }
				if(startColumn < 0) { startColumn = 0; }

				if(curColLength > 0) {
					allSpawnedTiles[i] = new BelviriaPlatformTile[curColLength];
					allSpawnedObjects[i] = new BelviriaTileObject[curColLength];

					for(int j = 0; j < curColLength; j++) {
						// generate tiles here
						Transform tileTf = SpawnTile(int.Parse(colTileValue[j]));

						if(tileTf != null) {
							BelviriaPlatformTile tile = tileTf.GetComponent<BelviriaPlatformTile>();
							if(tile != null) {
								int tileID = int.Parse(colTileValue[j]);
								int objectID = int.Parse(colObjValue[j]);

								tile.tileID = tileID;
								tile.tileRow = i;
								tile.tileCol = j;
								tile.tileIndex = (i * curColLength) + j;

								tile.InitTile(currentTilePack);

								// set spawn position
								Vector3 spawnPos = Vector3.zero;
								spawnPos.x = (tileSpawnOffset.x + ((float)j * tileSize) - (curColLength * tileSize * 0.5f)) + tileSize * 0.5f;
								spawnPos.y = ((tileSpawnOffset.y - ((float)i * tileSize)) + (curRowLength * tileSize * 0.5f)) + tileSize * 0.5f;
								spawnPos.z = spawnPos.y - Random.Range(0f, 0.5f);

								tile.transform.position = spawnPos;

								tile.transform.localScale = Vector3.zero;

								if(i == startRow && j == startColumn && animFinishCallback != null) {
									tile.transform.DOScale(1.0f, 0.4f).SetDelay((i + j) * 0.05f).SetEase(Ease.OutBack).OnComplete(animFinishCallback);
								} else {
									tile.transform.DOScale(1.0f, 0.4f).SetDelay((i + j) * 0.05f).SetEase(Ease.OutBack);
								}

								// set parent as tileContainer
								tile.transform.SetParent(tileContainer, false);

								// add to allSpawnedTiles array
								allSpawnedTiles[i][j] = tile;

								// generate object here
								Transform objTf = SpawnObject(objectID);

								if(objTf != null) {
									BelviriaTileObject obj = objTf.GetComponent<BelviriaTileObject>();
									if(obj != null) {
										obj.tileID = objectID;
										obj.tileRow = tile.tileRow;
										obj.tileCol = tile.tileCol;
										obj.tileIndex = tile.tileIndex;

										obj.InitTileObject(currentTilePack);

										// set spawn position
										Vector3 objspawnPos = tile.transform.position + tile.center.localPosition;
										objspawnPos.z = tile.transform.position.y - 0.7f;

										obj.transform.position = objspawnPos;


										obj.transform.localScale = Vector3.zero;
										obj.transform.DOScale(1.0f, 0.4f).SetDelay((i + j) * 0.05f).SetEase(Ease.OutBack);

										// set parent as objectContainer
										obj.transform.SetParent(objectContainer, false);

										if(obj.graphic != null) {
											var objZigZag = obj.graphic.GetComponent<BelviriaObjectZigZag>();
											if(objZigZag != null) {
												objZigZag.SetDelay((i + j) * 0.05f);
											}
										}
										// add to allSpawnedObjects array
										allSpawnedObjects[i][j] = obj;

										if(objectID == OBJECT_CHARACTER) {
											BelviriaGameMgr.core.AddUnit(obj.GetComponent<BelviriaUnit>(), false);
										} else if(objectID == OBJECT_CHARACTER_CONFUSED) {
											BelviriaGameMgr.core.AddUnit(obj.GetComponent<BelviriaUnit>(), true);
										}
									}
									else {
										allSpawnedObjects[i][j] = null;
									}
								} else {
									allSpawnedObjects[i][j] = null;
								}
							}
						}
					}
				}
			}
		}
	}

	public Transform SpawnTile(int tileID) {
		BelviriaPlatformTile tileObj = BelviriaResource.instance.GetPlatformTile(tileID);
		if(tileObj == null) { return null; }

		return gamePool.Spawn(tileObj.transform);
	}

	public Transform SpawnPlaceHolder(Transform tf) {
		return gamePool.Spawn(tf);
	}

	public Transform SpawnObject(int objectID) {
		BelviriaTileObject objObj = null;

		if((objectID == OBJECT_CHARACTER || objectID == OBJECT_CHARACTER_CONFUSED) && currentTilePack != null) {
			objObj = currentTilePack.unitObject;
		} else {
			if(objectID == OBJECT_CHARACTER_CONFUSED) { objectID = OBJECT_CHARACTER; }
			objObj = BelviriaResource.instance.GetPlatformTileObject(objectID);
		}

		if(objObj == null) { return null; }

		return gamePool.Spawn(objObj.transform);
	}

	public void SpawnTileAt(int tileID, Vector3 pos) {
		Vector2 tileIndex = GetTileIndex(pos);
		SpawnTileAt(tileID, (int)tileIndex.y, (int)tileIndex.x);
	}

	public void SpawnTileAt(int tileID, int row, int col) {
		if(row < 0 || col < 0 || row >= curRowLength || col >= curColLength) { return; }

		BelviriaPlatformTile curTile = allSpawnedTiles[row][col];
		if(curTile != null) {
			if(curTile.tileID == tileID) {
				DespawnTileAt(row, col);
				SpawnTileAt(TILE_GROUND, row, col);

				if(BelviriaResource.instance != null) {
					BelviriaResource.instance.PlayHoverSFX();
				}
				return;
			}

			if(tileID == TILE_PORTAL) {
				if(GetLevelWarpPortalCount() == 2) {
					if(BelviriaResource.instance != null) {
						BelviriaResource.instance.PlaySelectSFX();
					}

					if(BelviriaDialogController.core != null) {
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "You can't place more than 2 Portal Tile", BelviriaDialogController.Submit.OK, null, null, "Ok", "Cancel");
					}

					return;
				}
			}

			DespawnTileAt(row, col);
		}

		BelviriaPlatformTile tile = SpawnTile(tileID).GetComponent<BelviriaPlatformTile>();

		if(tile != null) {
			Transform placeHolderTf = allSpawnedPlaceHolder[row][col];
			if(placeHolderTf != null) {
				tile.tileID = tileID;
				tile.tileRow = row;
				tile.tileCol = col;

				tile.InitTile(currentTilePack);

				// set spawn position
				Vector3 spawnPos = Vector3.zero;
				spawnPos.x = (tileSpawnOffset.x + ((float)col * tileSize) - (curColLength * tileSize * 0.5f)) + tileSize * 0.5f;
				spawnPos.y = ((tileSpawnOffset.y - ((float)row * tileSize)) + (curRowLength * tileSize * 0.5f)) + tileSize * 0.5f;
				spawnPos.z = spawnPos.y - Random.Range(0f, 0.5f);

				tile.transform.position = spawnPos;

				allSpawnedTiles[row][col] = tile;

				if(BelviriaResource.instance != null) {
					BelviriaResource.instance.PlayHoverSFX();
				}
			}
		}
	}

	public void SpawnObjectAt(int objectID, Vector3 pos) {
		Vector2 tileIndex = GetTileIndex(pos);
		SpawnObjectAt(objectID, (int)tileIndex.y, (int)tileIndex.x);
	}

	public void SpawnObjectAt(int objectID, int row, int col) {
		if(row < 0 || col < 0 || row >= curRowLength || col >= curColLength) { return; }

		BelviriaPlatformTile curTile = allSpawnedTiles[row][col];
		if(curTile == null) { return; }
		if(curTile.tileID == TILE_WALL) { return; }

		BelviriaTileObject curObject = allSpawnedObjects[row][col];
		if(curObject != null) {
			if(curObject.tileID == objectID) {
				DespawnObjectAt(row, col);

				if(BelviriaResource.instance != null) {
					BelviriaResource.instance.PlayHoverSFX();
				}
				return;
			}

			if(objectID == OBJECT_CHARACTER || objectID == OBJECT_CHARACTER_CONFUSED) {
				if(GetLevelCharacterCount() == 2) {
					if(BelviriaResource.instance != null) {
						BelviriaResource.instance.PlaySelectSFX();
					}

					if(BelviriaDialogController.core != null) {
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "You can't place more than 2 Characters", BelviriaDialogController.Submit.OK, null, null, "Ok", "Cancel");
					}

					return;
				}
			}

			DespawnObjectAt(row, col);
		} else {
			if(objectID == OBJECT_CHARACTER || objectID == OBJECT_CHARACTER_CONFUSED) {
				if(GetLevelCharacterCount() == 2) {
					if(BelviriaResource.instance != null) {
						BelviriaResource.instance.PlaySelectSFX();
					}

					if(BelviriaDialogController.core != null) {
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "You can't place more than 2 Characters", BelviriaDialogController.Submit.OK, null, null, "Ok", "Cancel");
					}

					return;
				}
			}
		}

		BelviriaTileObject obj = SpawnObject(objectID).GetComponent<BelviriaTileObject>();

		if(obj != null) {
			obj.tileID = objectID;

			Vector3 spawnPos = curTile.transform.position + curTile.center.localPosition;
			spawnPos.z = curTile.transform.position.y - 0.7f;
			obj.transform.position = spawnPos;

			obj.tileRow = row;
			obj.tileCol = col;

			obj.InitTileObject(currentTilePack);
			allSpawnedObjects[row][col] = obj;

			if(objectID == OBJECT_CHARACTER) {
				BelviriaGameMgr.core.AddUnit(obj.GetComponent<BelviriaUnit>(), false);
			} else if(objectID == OBJECT_CHARACTER_CONFUSED) {
				BelviriaGameMgr.core.AddUnit(obj.GetComponent<BelviriaUnit>(), true);
			}

			if(BelviriaResource.instance != null) {
				BelviriaResource.instance.PlayHoverSFX();
			}
		}
	}

	public void DespawnTile(BelviriaPlatformTile tile) {
		tile.Reset();

		if(gamePool.IsSpawned(tile.transform)) {
			gamePool.Despawn(tile.transform);
		}

		allSpawnedTiles[tile.tileRow][tile.tileCol] = null;
	}

	public void DespawnTileAt(Vector3 pos) {
		Vector2 tileIndex = GetTileIndex(pos);
		DespawnTileAt((int)tileIndex.y, (int)tileIndex.x);
	}

	public void DespawnTileAt(int row, int col) {
		if(row < 0 || col < 0 || row >= curRowLength || col >= curColLength) { return; }

		BelviriaPlatformTile curTile = allSpawnedTiles[row][col];
		if(curTile != null) {
			if(gamePool.IsSpawned(curTile.transform)) {
				gamePool.Despawn(curTile.transform);
			}

			allSpawnedTiles[row][col] = null;

			DespawnObjectAt(row, col);
		}
	}

	public void DespawnObjectAt(Vector3 pos) {
		Vector2 tileIndex = GetTileIndex(pos);
		DespawnObjectAt((int)tileIndex.y, (int)tileIndex.x);
	}

	public void DespawnObjectAt(int row, int col) {
		if(row < 0 || col < 0 || row >= curRowLength || col >= curColLength) { return; }

		BelviriaTileObject curObject = allSpawnedObjects[row][col];
		if(curObject != null) {
			if(gamePool.IsSpawned(curObject.transform)) {
				gamePool.Despawn(curObject.transform);
			}

			if(curObject.tileID == OBJECT_CHARACTER || curObject.tileID == OBJECT_CHARACTER_CONFUSED) {
				BelviriaGameMgr.core.RemoveUnit(curObject.GetComponent<BelviriaUnit>());
			}

			allSpawnedObjects[row][col] = null;
		}
	}

	public void DestroyPlaceHolders() {
		if(allSpawnedPlaceHolder == null) { return; }

		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				Transform placeholderTf = allSpawnedPlaceHolder[i][j];
				if(placeholderTf != null) {
					if(gamePool.IsSpawned(placeholderTf.transform)) {
						gamePool.Despawn(placeholderTf.transform);
					}

					allSpawnedPlaceHolder[i][j] = null;
				}
			}
		}

		allSpawnedPlaceHolder = null;
	}

	public void DestroyLevel() {
		if(allSpawnedTiles == null || allSpawnedObjects == null) { return; }

		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaPlatformTile tile = allSpawnedTiles[i][j];
				if(tile) {
					tile.Reset();

					if(gamePool.IsSpawned(tile.transform)) {
						gamePool.Despawn(tile.transform);
					}

					allSpawnedTiles[i][j] = null;
				}

				BelviriaTileObject obj = allSpawnedObjects[i][j];
				if(obj) {
					obj.Reset();
					if(gamePool.IsSpawned(obj.transform)) {
						gamePool.Despawn(obj.transform);
					}

					allSpawnedObjects[i][j] = null;
				}
			}
		}

		allSpawnedTiles = null;
		allSpawnedObjects = null;
	}

	public bool MoveUnit(BelviriaUnit unit, int direction) {
		Vector2 currentTileIndex = GetTileIndex(unit.transform.position);
		int curRow = (int)currentTileIndex.y;
		int curCol = (int)currentTileIndex.x;

		unit.SetMoveDirection(direction);

		if(direction == DIR_UP) {
			return MoveToNeighbourTile(unit, curRow, curCol, 0, -1);
		} else if(direction == DIR_RIGHT) {
			return MoveToNeighbourTile(unit, curRow, curCol, 1, 0);
		} else if(direction == DIR_DOWN) {
			return MoveToNeighbourTile(unit, curRow, curCol, 0, 1);
		} else if(direction == DIR_LEFT) {
			return MoveToNeighbourTile(unit, curRow, curCol, -1, 0);
		}

		return false;
	}

	private bool MoveToNeighbourTile(BelviriaUnit unit, int curRow, int curCol, int addCol, int addRow) {
		if(addRow == 0 && addCol == 0) { return false; }

		int nextRow = curRow + addRow;
		int nextCol = curCol + addCol;

		if(nextRow < 0 || nextCol < 0 || nextRow >= curRowLength || nextCol >= curColLength) { return false; }

		BelviriaPlatformTile curTile = allSpawnedTiles[curRow][curCol];
		BelviriaPlatformTile nextTile = allSpawnedTiles[nextRow][nextCol];

		if(curTile == null || nextTile == null) { return false; }

		{	// a unit can't move onto a tile occupied by another character

			BelviriaTileObject nextTileObject = allSpawnedObjects[nextRow][nextCol];
			if(nextTileObject != null) {
				if(nextTileObject.tileID == OBJECT_CHARACTER || nextTileObject.tileID == OBJECT_CHARACTER_CONFUSED) {
					return false;
				}
			}
		}
		if(curTile.tileID == TILE_BRIDGE_VERTICAL) {
			if(addCol != 0) { return false; }
		} else if(curTile.tileID == TILE_BRIDGE_HORIZONTAL) {
			if(addRow != 0) { return false; }
		}

		bool connected = false;

		if(nextTile.tileID == TILE_BRIDGE_VERTICAL) {
			if(addRow != 0) { connected = true; }
		} else if(nextTile.tileID == TILE_BRIDGE_HORIZONTAL) {
			if(addCol != 0) { connected = true; }
		} else if(nextTile.tileID != TILE_WALL) {
			connected = true;
		}

		if(connected) {
			if(BelviriaGameMgr.core.IsGameRunning) {
				if(BelviriaResource.instance) { BelviriaResource.instance.PlaySE(BelviriaResource.instance.tileBreakSFX); }
			}

			if(curTile.tileID != TILE_SOLID && curTile.tileID != TILE_PORTAL &&
				curTile.tileID != TILE_SOLID_ARROW_LEFT && curTile.tileID != TILE_SOLID_ARROW_UP &&
				curTile.tileID != TILE_SOLID_ARROW_RIGHT && curTile.tileID != TILE_SOLID_ARROW_DOWN &&
				curTile.tileID != TILE_MAGNET) {
				curTile.DropTile();
			}

			UpdateNeighbourTileObject(unit, curRow, curCol, nextRow, nextCol);

			// move character
			unit.curPlacedTile = nextTile;
			unit.MoveTo(nextTile, MoveFinish);
			return true;
		}

		return false;
	}

	private void MoveFinish(BelviriaUnit unit) {
		GetTileObject(unit);

		bool shouldMoveNext = true;

		if(unit.curPlacedTile != null) {
			var neighbourMagnetTile = GetNeighbourMagnetTile(unit);
			if(unit.curPlacedTile.tileID == TILE_HOLE) {
				shouldMoveNext = false;
				unit.StopMoving();
				unit.Falling();
				unit.curPlacedTile.DropTile();
				BelviriaGameMgr.core.ClearRecordedSwipe();
				BelviriaGameMgr.core.RestartWithInterval(1f);
			} else if(unit.curPlacedTile.tileID == TILE_PORTAL) {
				if(WarpUnit(unit.curPlacedTile, unit)) {
					shouldMoveNext = false;
				}
			} else if(unit.curPlacedTile.tileID == TILE_MAGNET) {
				shouldMoveNext = false;
				unit.StopMoving();
			} else if(neighbourMagnetTile != null) {
				Vector2 currentTileIndex = GetTileIndex(unit.transform.position);
				int curRow = (int)currentTileIndex.y;
				int curCol = (int)currentTileIndex.x;

				if(neighbourMagnetTile.tileRow > curRow) {
					unit.SetMoveDirection(DIR_DOWN);
				} else if(neighbourMagnetTile.tileRow < curRow) {
					unit.SetMoveDirection(DIR_UP);
				} else if(neighbourMagnetTile.tileCol > curCol) {
					unit.SetMoveDirection(DIR_RIGHT);
				} else if(neighbourMagnetTile.tileCol < curCol) {
					unit.SetMoveDirection(DIR_LEFT);
				}
			} else if(unit.curPlacedTile.tileID == TILE_ARROW_LEFT || unit.curPlacedTile.tileID == TILE_SOLID_ARROW_LEFT) {
				unit.SetMoveDirection(DIR_LEFT);
			} else if(unit.curPlacedTile.tileID == TILE_ARROW_UP || unit.curPlacedTile.tileID == TILE_SOLID_ARROW_UP) {
				unit.SetMoveDirection(DIR_UP);
			} else if(unit.curPlacedTile.tileID == TILE_ARROW_RIGHT || unit.curPlacedTile.tileID == TILE_SOLID_ARROW_RIGHT) {
				unit.SetMoveDirection(DIR_RIGHT);
			} else if(unit.curPlacedTile.tileID == TILE_ARROW_DOWN || unit.curPlacedTile.tileID == TILE_SOLID_ARROW_DOWN) {
				unit.SetMoveDirection(DIR_DOWN);
			}
		}

		if(shouldMoveNext) { MoveNext(unit); }

		if(BelviriaGameMgr.core.IsGameRunning && IsLevelComplete()) {
			BelviriaGameMgr.core.LevelComplete();
		}
	}

	private BelviriaPlatformTile GetNeighbourMagnetTile(BelviriaUnit unit) {
		Vector2 currentTileIndex = GetTileIndex(unit.transform.position);
		int curRow = (int)currentTileIndex.y;
		int curCol = (int)currentTileIndex.x;

		for(int updown = -1; updown <= 1; updown++) {
			for(int leftright = -1; leftright <= 1; leftright++) {
				int checkRow = curRow + updown;
				int checkCol = curCol + leftright;

				if(checkRow < 0 || checkRow >= curRowLength || checkCol < 0 || checkCol >= curColLength) { continue; }
				if(updown == 0 && leftright == 0) { continue; }
				if(curRow != checkRow && curCol != checkCol) { continue; }
				BelviriaPlatformTile checkTile = allSpawnedTiles[checkRow][checkCol];

				if(checkTile != null && checkTile.tileID == TILE_MAGNET) {
					if(checkTile.tileRow > curRow && unit.curMoveDirection == DIR_UP) { continue; }
					if(checkTile.tileRow < curRow && unit.curMoveDirection == DIR_DOWN) { continue; }
					if(checkTile.tileCol > curCol && unit.curMoveDirection == DIR_LEFT) { continue; }
					if(checkTile.tileCol < curCol && unit.curMoveDirection == DIR_RIGHT) { continue; }
					return checkTile;
				}
			}
		}

		return null;
	}

	private void MoveNext(BelviriaUnit unit) {
		if(!MoveUnit(unit, unit.curMoveDirection)) {
			unit.SetMoveDirection(-1);
			var neighbourMagnetTile = GetNeighbourMagnetTile(unit);
			if(neighbourMagnetTile != null) {
				Vector2 currentTileIndex = GetTileIndex(unit.transform.position);
				int curRow = (int)currentTileIndex.y;
				int curCol = (int)currentTileIndex.x;

				bool result = true;

				if(neighbourMagnetTile.tileRow > curRow) {
					result = MoveUnit(unit, DIR_DOWN);
				} else if(neighbourMagnetTile.tileRow < curRow) {
					result = MoveUnit(unit, DIR_UP);
				} else if(neighbourMagnetTile.tileCol > curCol) {
					result = MoveUnit(unit, DIR_RIGHT);
				} else if(neighbourMagnetTile.tileCol < curCol) {
					result = MoveUnit(unit, DIR_LEFT);
				}

				if(!result) {
					unit.StopMoving();
					BelviriaGameMgr.core.CheckNextRecordedSwipe();
				}
			} else {
				unit.StopMoving();
				BelviriaGameMgr.core.CheckNextRecordedSwipe();
			}
		}
	}

	private bool WarpUnit(BelviriaPlatformTile warpInTile, BelviriaUnit unit) {
		BelviriaPlatformTile outWarpTile = null;
		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaPlatformTile tile = allSpawnedTiles[i][j];
				if(tile != null && tile.tileID == TILE_PORTAL && tile != warpInTile) {
					outWarpTile = tile;
				}
			}
		}

		if(outWarpTile != null) {
			BelviriaTileObject nextTileObject = allSpawnedObjects[outWarpTile.tileRow][outWarpTile.tileCol];
			if(nextTileObject != null) {
				if(nextTileObject.tileID == OBJECT_CHARACTER || nextTileObject.tileID == OBJECT_CHARACTER_CONFUSED) {
					return false;
				}
			}

			if(BelviriaGameMgr.core.IsGameRunning) {
				if(BelviriaResource.instance) { BelviriaResource.instance.PlaySE(BelviriaResource.instance.teleportSfx); }
			}

			if(DOTween.IsTweening(unit.transform)) {
				DOTween.Kill(unit.transform, false);
			}

			Vector3 warpPos = outWarpTile.transform.position + outWarpTile.center.localPosition;
			warpPos.z = outWarpTile.transform.position.y - 0.7f;
			unit.transform.position = warpPos;

			UpdateNeighbourTileObject(unit, warpInTile.tileRow, warpInTile.tileCol, outWarpTile.tileRow, outWarpTile.tileCol);
			GetTileObject(unit);
			MoveNext(unit);

			return true;
		}

		return false;
	}

	private void UpdateNeighbourTileObject(BelviriaUnit unit, int curRow, int curCol, int nextRow, int nextCol) {
		if(curRow != -1 && curCol != -1) {
			allSpawnedObjects[curRow][curCol] = null;
		}

		unit.pendingItemObject = allSpawnedObjects[nextRow][nextCol];

		BelviriaTileObject unitObject = unit.GetComponent<BelviriaTileObject>();
		allSpawnedObjects[nextRow][nextCol] = unitObject;

		unitObject.tileRow = nextRow;
		unitObject.tileCol = nextCol;
	}

	private void GetTileObject(BelviriaUnit unit) {
		BelviriaTileObject tileObj = unit.pendingItemObject;

		if(tileObj != null) {
			if(tileObj.tileID == OBJECT_ITEM) {
				var pfx = gamePool.Spawn(BelviriaResource.instance.pickupEffect);
				pfx.position = unit.transform.position;

				if(BelviriaResource.instance != null) {
					BelviriaResource.instance.PlaySE(BelviriaResource.instance.getItemSFX);
				}
			}

			tileObj.Reset();

			if(gamePool.IsSpawned(tileObj.transform)) {
				gamePool.Despawn(tileObj.transform);
			}

			unit.pendingItemObject = null;
		}
	}

	public Vector2 GetTileIndex(Vector3 position)
	{
		float tileWidth = 100f;
		float tileHeight = 136f;

		float maxOffsetValue = 0.6f;
		float offset = tileSize * (tileHeight / tileWidth);

		offset += offset * maxOffsetValue;

		float rowOffset = curRowLength * tileSize * 0.5f;
		float colOffset = curColLength * tileSize * 0.5f;

		float colIndex = Mathf.Floor((position.x + colOffset- tileSpawnOffset.x) / tileSize);
		float rowIndex = Mathf.Floor(((tileSpawnOffset.y - position.y) + rowOffset + offset) / tileSize);

		return new Vector2(colIndex, rowIndex);
	}

	public bool IsLevelComplete() {
		for(int i = 0, a = BelviriaGameMgr.core.activeUnits.Count; i < a; i++) {
			BelviriaUnit unit = BelviriaGameMgr.core.activeUnits[i];
			if(unit != null) {
				if(!unit.IsFalling) {
					if(unit.pendingItemObject != null) {
						return false;
					}
				}
			}
		}

		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaTileObject checkObject = allSpawnedObjects[i][j];
				if(checkObject != null) {
					if(checkObject.tileID == OBJECT_ITEM) {
						return false;
					}
				}
			}
		}

		return true;
	}

	public int GetLevelSpawnPointCount() {
		int count = 0;
		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaTileObject checkObject = allSpawnedObjects[i][j];
				if(checkObject != null) {
					if(checkObject.tileID == OBJECT_CHARACTER || checkObject.tileID == OBJECT_CHARACTER_CONFUSED) {
						count++;
					}
				}
			}
		}

		return count;
	}

	public int GetLevelItemCount() {
		int count = 0;
		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaTileObject checkObject = allSpawnedObjects[i][j];
				if(checkObject != null) {
					if(checkObject.tileID == OBJECT_ITEM) {
						count++;
					}
				}
			}
		}

		return count;
	}

	public int GetLevelCharacterCount() {
		int count = 0;
		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaTileObject checkObject = allSpawnedObjects[i][j];
				if(checkObject != null) {
					if(checkObject.tileID == OBJECT_CHARACTER || checkObject.tileID == OBJECT_CHARACTER_CONFUSED) {
						count++;
					}
				}
			}
		}

		return count;
	}

	public int GetLevelWarpPortalCount() {
		int count = 0;
		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaPlatformTile checkTile = allSpawnedTiles[i][j];
				if(checkTile != null && checkTile.tileID == TILE_PORTAL) {
					count++;
				}
			}
		}

		return count;
	}

	public string GetEncodedLevelData() {
		string result = string.Empty;

		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaPlatformTile tile = allSpawnedTiles[i][j];
				if(tile != null) {
					result += tile.tileID + ",";
				} else {
					result += TILE_GROUND + ",";
				}
			}

			result = result.Substring(0, result.Length - 1);
			result += "~";
		}

		result = result.Substring(0, result.Length - 1);
		return result;
	}

	public string GetEncodedObjectData() {
		string result = string.Empty;

		for(int i = 0; i < curRowLength; i++) {
			for(int j = 0; j < curColLength; j++) {
				BelviriaTileObject tileObj = allSpawnedObjects[i][j];
				if(tileObj != null) {
					result += tileObj.tileID + ",";
				} else {
					result += OBJECT_EMPTY + ",";
				}
			}

			result = result.Substring(0, result.Length - 1);
			result += "~";
		}

		result = result.Substring(0, result.Length - 1);
		return result;
	}

	public string GetEmptyObjectData() {
		string result = string.Empty;

		int rowLength = 4;
		int colLength = 4;

		if(curRowLength > 0) {
			rowLength = curRowLength;
		}

		if(curColLength > 0) {
			colLength = curColLength;
		}

		for(int i = 0; i < rowLength; i++) {
			for(int j = 0; j < colLength; j++) {
				result += OBJECT_EMPTY + ",";
			}

			result = result.Substring(0, result.Length - 1);
			result += "~";
		}

		result = result.Substring(0, result.Length - 1);
		return result;
	}

	public string GetEmptyLevelData() {
		string result = string.Empty;

		int rowLength = 4;
		int colLength = 4;

		if(curRowLength > 0) {
			rowLength = curRowLength;
		}

		if(curColLength > 0) {
			colLength = curColLength;
		}

		for(int i = 0; i < rowLength; i++) {
			for(int j = 0; j < colLength; j++) {
				result += TILE_GROUND + ",";
			}

			result = result.Substring(0, result.Length - 1);
			result += "~";
		}

		result = result.Substring(0, result.Length - 1);
		return result;
	}
}
