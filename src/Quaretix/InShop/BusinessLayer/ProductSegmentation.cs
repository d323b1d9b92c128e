/*
 * Divides the product ID range into segments, each with an ID range, an item count and a usage
 * count per bind type, all read from the ProductSegments and BindUsageInProductSegments queries.
 * The constructor reads the segments and then merges neighbouring sparse segments into larger
 * ones. GetSegment maps a product ID to its segment in one of three ways: by index arithmetic when
 * segments are uniform and none were merged, by a linear scan when there are fewer than 30
 * segments, and by binary search otherwise. The static FillSegments picks a band size from the
 * MinMaxIDProduct query, runs FillProductSegmentation with it, and then records two entries
 * through SVR_Insert_Garbage.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Informace o segmentu
	/// </summary>
	class SegmentInfo
	{
		/// <summary>
		/// ID segmentu, vysvetluje jak se najde mezi ostatnimi v ProductSegmentation.Segments
		/// </summary>
		public int SegmentID;

		/// <summary>
		/// Minimalni IDProduct v segmentu
		/// </summary>
		public int MinID;

		/// <summary>
		/// Maximalni IDProduct v segmentu
		/// </summary>
		public int MaxID;

		/// <summary>
		/// Pocet prvku segmentu (pocet produktu)
		/// </summary>
		public int ItemsCount;

		/// <summary>
		/// Pocet produktu ktere mozne pouzit pro dany bind
		/// </summary>
		public Dictionary<ProductBindCollection.EnumProductBindType,int> BindUsage = 
			new Dictionary<ProductBindCollection.EnumProductBindType,int>();

		/// <summary>
		/// The appended segment must start exactly one ID after this segment's MaxID, or an
		/// exception is thrown. For example, 1-100 [30] followed by 101-200 [25] becomes 1-200
		/// [55], and bind usages for the same bind type are summed.
		/// </summary>
		public void AppendNext(SegmentInfo segment)
		{
			if(segment.MinID != this.MaxID+1)
				throw new System.Exception("Segments are not neighbours!");
			else{
				this.MinID = this.MinID;
				this.MaxID = segment.MaxID;
				this.ItemsCount+=segment.ItemsCount;
				foreach (ProductBindCollection.EnumProductBindType key in segment.BindUsage.Keys)
				{
					if(this.BindUsage.ContainsKey(key))
						this.BindUsage[key] = this.BindUsage[key] + segment.BindUsage[key];
					else
						this.BindUsage.Add(key, segment.BindUsage[key]);
				}
			}
		}

		/// <summary>
		/// Produces text such as "1 - 200 [55]": the ID range, then the item count.
		/// </summary>
		public override string ToString()
		{
			return this.MinID.ToString() + " - " + this.MaxID.ToString() + " [" + this.ItemsCount.ToString() + "]";
		}

		/// <summary>
		/// Both ends of the range are inclusive.
		/// </summary>
		internal bool Contains(int IDProduct)
		{
			bool contains = (this.MinID <= IDProduct && IDProduct <= this.MaxID);
			return contains;
		}

		/// <summary>
		/// Returns -1 when no usage was recorded for the bind type, which is distinct from a
		/// recorded 0.
		/// </summary>
		internal int getItemsCountForBind(ProductBindCollection.EnumProductBindType bindType)
		{
			if(this.BindUsage.ContainsKey(bindType))
				return this.BindUsage[bindType];
			else
				return -1;
		}

		/// <summary>
		/// This is the ID span including both ends, not the item count. For example, IDs 101 to 200
		/// give 100.
		/// </summary>
		public int Size
		{
			get
			{
				return this.MaxID - this.MinID + 1;
			}
		}
	}

	/// <summary>
	/// Rozseg produktu
	/// </summary>
	class ProductSegmentation
	{
		/// <summary>
		/// MINSEGMENTSIZE is the smallest band size and the floor of the merge threshold in
		/// optimizeSegments. MAXSEGMENTSIZE is the largest band size and the default width of a
		/// segment that GetSegment creates past the last one.
		/// </summary>
		private const int MINSEGMENTSIZE = 20; // minimalni velikost segmentu
		private const int MAXSEGMENTSIZE = 100; // maximalni velikost segmentu
		private const int MAXSEGMENTABLERANGE = 100000; // maximalni velikost rozmezi IDProducts segmentovani

		/// <summary>
		/// Minimalni zjistene ID
		/// </summary>
		public int MinID;

		/// <summary>
		/// Maximalni zjistene ID
		/// </summary>
		public int MaxID;

		/// <summary>
		/// Pocet prvku
		/// </summary>
		public int ItemsCount;
		/// <summary>
		/// Nacteni o segmentech
		/// </summary>
		private List<SegmentInfo> _segments = new List<SegmentInfo>();
		/// <summary>
		/// Exposes the live list; optimizeSegments replaces it with the merged list.
		/// </summary>
		public List<SegmentInfo> Segments
		{
			get
			{
				return this._segments;
			}
		}

		private bool _isSegmented = false;
		/// <summary>
		/// True when at least one segment survived reading and merging.
		/// </summary>
		public bool IsSegmented
		{
			get
			{
				return this._isSegmented;
			}
		}

		/// <summary>
		/// _isCalculable is true only when the segments look uniform and optimizeSegments merged
		/// nothing. _segmentSize is the ID span of the first segment read. GetSegment does index
		/// arithmetic only when both allow it.
		/// </summary>
		private bool _isCalculable = false;
		private int _segmentSize = 0;

		/// <summary>
		/// Building an instance runs two database queries immediately.
		/// </summary>
		public ProductSegmentation(BusinessCore core)
		{
			this.ReadSegments(core);
		}

		internal static BaseModule Get_Module(BusinessCore core){
			return core.MicroCore.Bases.BaseModule;
		}

		/// <summary>
		/// metoda pro zjisteni casti produktu
		/// </summary>
		/// <param name="core"></param>
		private void ReadSegments(BusinessCore core)
		{
			// read segments
			DataList dataList = new DataList();
			// The order matters: optimizeSegments works on the freshly read _segments, and
			// IsSegmented is judged on the merged result.
			this._segments = readSegmentsData(core);
			optimizeSegments();
			this._isSegmented = this._segments.Count > 0;
		}

		/// <summary>
		/// The bounds and product count come from the first row of MinMaxIDProduct. If that query
		/// returns no rows, nothing is rebuilt and nothing is recorded.
		/// </summary>
		public static void FillSegments(BusinessCore core)
		{
			int minID, maxID, itemsCount;
			DataList dataList;
			RESULT_STATE queryRes;

			Quaretix.InShop.BusinessLayer.BusinessConfig.SqlReadQueryConfig queryConfig = 
				core.Config.GetSqlQuery ( "MinMaxIDProduct" );
			Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure sqlTemplate = new Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure
				( new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot(),
				new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot(),
				new Quaretix.InShop.BusinessLayer.DynSql.OrderingSet(),
				queryConfig,
				new Quaretix.InShop.BusinessLayer.BusinessConfig.MappedTableList(),
				core.UserSession.IDAccount);
			sqlTemplate.SelectedFields=new Quaretix.InShop.BusinessLayer.DynSql.SelectedFields();
			dataList = new DataList();
			BaseModule baseMod=Get_Module(core);
			queryRes=baseMod.ExecuteQuery( sqlTemplate,ref dataList);
			if(dataList.Count>0){
				if (dataList[0].Data[0] != null && !(dataList[0].Data[0] is DBNull))
					minID = Convert.ToInt32((dataList[0].Data)[0]);
				else
					throw new Exception("MinID not found in MinMaxIDProduct query result");
				if (dataList[0].Data[1] != null)
					maxID = Convert.ToInt32((dataList[0].Data)[1]);
				else
					throw new Exception("MaxID not found in MinMaxIDProduct query result");

				if (dataList[0].Data[2] != null)
					itemsCount = Convert.ToInt32((dataList[0].Data)[2]);
				else
					throw new Exception("ItemsCount not found in MinMaxIDProduct query result");

				// vyber pocitadla do pasma
				int segmentSize = getRecommendedSegmentSize(maxID-minID);
				int segmentsCount = (int)Math.Round((maxID - minID) / (double)segmentSize + 0.5d);

				// fill segments
				queryConfig = 
					core.Config.GetSqlQuery ( "FillProductSegmentation" );
				sqlTemplate = new Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure
					( new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot(),
					new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot(),
					new Quaretix.InShop.BusinessLayer.DynSql.OrderingSet(),
					queryConfig,
					new Quaretix.InShop.BusinessLayer.BusinessConfig.MappedTableList(),
					core.UserSession.IDAccount);
				sqlTemplate.SelectedFields=new Quaretix.InShop.BusinessLayer.DynSql.SelectedFields();
				// Nastaveni filtru
				Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue minFilter = sqlTemplate.FilterRoot.AddFilterValue (
					core.Config.GetConstraint("MinID"));
				minFilter.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
				minFilter.Value = minID;
				Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue maxFilter = sqlTemplate.FilterRoot.AddFilterValue (
					core.Config.GetConstraint("MaxID"));
				maxFilter.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
				maxFilter.Value = maxID;
				Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue bandFilter = sqlTemplate.FilterRoot.AddFilterValue (
					core.Config.GetConstraint("IDBandSize"));
				bandFilter.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
				bandFilter.Value = segmentSize;
				dataList = new DataList();
				queryRes=baseMod.ExecuteQuery( sqlTemplate,ref dataList);
				// A failed rebuild throws an exception carrying the query name and the three
				// parameter values in its Data.
				if(queryRes!=RESULT_STATE.RESULT_OK){
					Exception ex=core.GetExceptionByResult(queryRes,baseMod.LastException);
					ex.Data.Add("DynamicSql-Name",sqlTemplate.QueryConfig.Name);
					ex.Data.Add("@minID",minID);
					ex.Data.Add("@maxID",maxID);
					ex.Data.Add("@IDBandSize",segmentSize);
					throw ex;
				}
				// After a successful rebuild, two entries are recorded: a creation time in
				// sortable "s" format, and the parameters as text such as
				// "MinID=1;MaxID=10001;BandSize=100".
				string idData = "MinID=" + minID.ToString() + ";MaxID=" + maxID.ToString() + ";BandSize=" + segmentSize.ToString();
				core.DBEngineMod.ExecuteSP("SVR_Insert_Garbage", new object[]{"PRODUCTSEGMENTATIONCREATED", DateTime.Now.ToString("s")});
				core.DBEngineMod.ExecuteSP("SVR_Insert_Garbage", new object[]{"PRODUCTSEGMENTATION-DATA", idData});
			}
		}

		/// <summary>
		/// The chosen size depends only on segmentsOptimalCount, which is fullSize/50 plus 0.5,
		/// rounded half to even. Below 5 the size is 20, below 20 it is 50, below 50 it is 75, and
		/// otherwise 100. For example, 600 gives 12.5, which rounds to 12, so the size is 50; 10000
		/// gives 200.5, which rounds to 200, so the size is 100.
		/// </summary>
		private static int getRecommendedSegmentSize(int fullSize)
		{
			int segmentSize=fullSize; // definirane velke okno - cele
			int segmentState = (int) Math.Round(fullSize/(double)segmentSize/100d+0.5d);
			int segmentsCount = (int) Math.Round(fullSize/(double)MINSEGMENTSIZE + 0.5d);
			int OPTIMALCOUNT = 50;
			int segmentsOptimalCount = (int) Math.Round(fullSize/(double)OPTIMALCOUNT + 0.5d);
			if(segmentsOptimalCount < 5)
				// nenasegmentovane, vse je do jednoho segmentu
				segmentSize = MINSEGMENTSIZE;
			else if(segmentsOptimalCount < MINSEGMENTSIZE)
				segmentSize = OPTIMALCOUNT;
			else if(segmentsOptimalCount < 50)
				segmentSize = (MAXSEGMENTSIZE + OPTIMALCOUNT) / 2;
			else
				segmentSize = MAXSEGMENTSIZE;
			return segmentSize;
		}

		/// <summary>
		/// Each row holds SegmentID, MinID, MaxID and ItemsCount in that order; a repeated
		/// SegmentID throws from Dictionary.Add. The overall MinID is taken from the first row and
		/// MaxID from the last row, so the row order of the query decides them. _segmentSize comes
		/// from the first row's span.
		/// </summary>
		private List<SegmentInfo> readSegmentsData(BusinessCore core)
		{
			List<SegmentInfo> result = new List<SegmentInfo>();
			Dictionary<int, SegmentInfo> resultById = new Dictionary<int, SegmentInfo>();

			Quaretix.InShop.BusinessLayer.BusinessConfig.SqlReadQueryConfig queryConfig = 
				core.Config.GetSqlQuery ( "ProductSegments" );
		    Quaretix.InShop.BusinessLayer.DynSql.FilterRoot filterRoot = new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot();
			Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure sqlTemplate = new Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure
				( filterRoot,
				new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot(),
				new Quaretix.InShop.BusinessLayer.DynSql.OrderingSet(),
				queryConfig,
				new Quaretix.InShop.BusinessLayer.BusinessConfig.MappedTableList(),
				core.UserSession.IDAccount);
			sqlTemplate.SelectedFields=new Quaretix.InShop.BusinessLayer.DynSql.SelectedFields();
			DataList dataList = new DataList();
			BaseModule baseMod=Get_Module(core);
			RESULT_STATE queryRes=baseMod.ExecuteQuery( sqlTemplate,ref dataList);
			if (queryRes == RESULT_STATE.RESULT_OK)
			{
				for (int i = 0; i < dataList.Count; i++)
				{
					// Nacteni nacitanych dat
					BaseData baseData = dataList[i];
					SegmentInfo segData = new SegmentInfo();
					int fieldInd = 0;
					segData.SegmentID = Convert.ToInt32((baseData.Data)[fieldInd]); fieldInd++;
					segData.MinID = Convert.ToInt32((baseData.Data)[fieldInd]);fieldInd++;
					segData.MaxID = Convert.ToInt32((baseData.Data)[fieldInd]);fieldInd++;
					segData.ItemsCount = Convert.ToInt32((baseData.Data)[fieldInd]);
					result.Add(segData);
					resultById.Add(segData.SegmentID, segData);
				}
				if(result.Count > 0)
				{
					this._segmentSize = result[0].MaxID - result[0].MinID + 1;
					this.MinID = result[0].MinID;
					this.MaxID = result[result.Count-1].MaxID;
				}
				//BindUsage in segment
				queryConfig = core.Config.GetSqlQuery( "BindUsageInProductSegments" );
				sqlTemplate = new Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure
					( filterRoot,
					  new Quaretix.InShop.BusinessLayer.DynSql.FilterRoot(),
					  new Quaretix.InShop.BusinessLayer.DynSql.OrderingSet(),
					  queryConfig,
					  new Quaretix.InShop.BusinessLayer.BusinessConfig.MappedTableList(),
					  core.UserSession.IDAccount);
				sqlTemplate.SelectedFields=new Quaretix.InShop.BusinessLayer.DynSql.SelectedFields();
				queryRes=baseMod.ExecuteQuery( sqlTemplate,ref dataList);
				if (queryRes == RESULT_STATE.RESULT_OK){
					for (int i = 0; i < dataList.Count; i++)
					{
						// Nacteni nacitanych dat
						BaseData baseData = dataList[i];
						int fieldMoveInd=0;
						// In a four-column row the first column is skipped. Otherwise the bind
						// type, segment ID and usage count are read starting at column 0. The bind
						// type is converted from a short to the enum.
						if(baseData.Data.Count==4) fieldMoveInd++;
						short dataType = Convert.ToInt16(baseData.Data[fieldMoveInd]); fieldMoveInd++;
						ProductBindCollection.EnumProductBindType bindType=
							(ProductBindCollection.EnumProductBindType) dataType;
						int segmentID = Convert.ToInt32(baseData.Data[fieldMoveInd]); fieldMoveInd++;
						int bindUsage = Convert.ToInt32(baseData.Data[fieldMoveInd]); fieldMoveInd++;
						// Usage rows for a negative or unknown segment ID are ignored. A second
						// row with the same bind type for the same segment throws from
						// Dictionary.Add.
						if(segmentID >=0 && resultById.ContainsKey(segmentID))
						{
							SegmentInfo segData = resultById[segmentID];
							segData.BindUsage.Add(bindType, bindUsage);
						}
					}
				}else{
					Exception ex=core.GetExceptionByResult(queryRes,baseMod.LastException);
					ex.Data.Add("DynamicSql-Name",sqlTemplate.QueryConfig.Name);
					throw ex;
				}
			}
			else{
				// If the segment query fails, the bind-usage query is never run, and an exception
				// tagged with the query name is thrown.
				Exception ex=core.GetExceptionByResult(queryRes,baseMod.LastException);
				ex.Data.Add("DynamicSql-Name",sqlTemplate.QueryConfig.Name);
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// With fewer than two segments, the list is left as read and stays calculable. The merge
		/// threshold is the larger of 20 and half of the first segment's MaxID-MinID. A segment
		/// below the threshold either opens an accumulator (when it has fewer than 90 items) or is
		/// merged into the open one; the accumulator closes at 120 items or more. For example, if
		/// the first segment is 1-100, the threshold is 49. Then counts 10, 15 and 60 yield 1-200
		/// [25] followed by the 60-item segment. Merging changes the read SegmentInfo objects in
		/// place.
		/// </summary>
		private void optimizeSegments()
		{
			this._isCalculable = true;
			List<SegmentInfo> newSegments = new List<SegmentInfo>();
			if (this._segments.Count <= 1) return;
			SegmentInfo actSegmentInfo = this._segments[0];
			int lastSegmentSize = actSegmentInfo.MaxID - actSegmentInfo.MinID;
			int minSegmentSize = Math.Max(MINSEGMENTSIZE, lastSegmentSize / 2);
			int lastSegmentItemsCount = -1;
			SegmentInfo actSegment = null;

			// join a split segments to segments of minimal items count
			// count of items
			for (int i = 0; i < this._segments.Count; i++)
			{
				actSegmentInfo = this._segments[i];
				// Any segment other than the first and the last whose Size differs from the
				// previous one rules out index arithmetic.
				if ((i > 0) && actSegmentInfo.Size != lastSegmentItemsCount
					&& i < this._segments.Count-1){
					this._isCalculable = false;
				}
				lastSegmentItemsCount = actSegmentInfo.Size;
				if (actSegmentInfo.ItemsCount < minSegmentSize)
				{
					if (actSegment != null)
					{
						actSegment.AppendNext(actSegmentInfo);
						this._isCalculable = false;
						if (actSegment.ItemsCount >= 120)
						{
							actSegment = null;
						}
					}
					else
					{
						newSegments.Add(actSegmentInfo);
						if (actSegmentInfo.ItemsCount < 90)
							actSegment = actSegmentInfo;
						else
							actSegment = null;
					}
				}
				else
				{
					newSegments.Add(actSegmentInfo);
					actSegment = null;
				}
			}

			// one more join
			List<SegmentInfo> newSegments2 = new List<SegmentInfo>();
			actSegment = null;
			for (int i = 0; i < newSegments.Count; i++)
			{
				actSegmentInfo = newSegments[i];
				if (actSegmentInfo.ItemsCount < minSegmentSize)
				{
					if (actSegment != null)
					{
						actSegment.AppendNext(actSegmentInfo);
						this._isCalculable = false;
						if(actSegment.ItemsCount >= 120)
						{
							actSegment = null;
						}
					}
					else
					{
						newSegments2.Add(actSegmentInfo);
						if (actSegmentInfo.ItemsCount < 90)
							actSegment = actSegmentInfo;
						else
							actSegment = null;
					}
				}
				else
				{
					newSegments2.Add(actSegmentInfo);
					actSegment = actSegmentInfo;
				}
			}
			this._segments = newSegments2;
		}

		/// <summary>
		/// IDs of 0 or less return null. Index arithmetic with MinID=1 and size 100 sends ID 250 to
		/// index (250-1)/100 = 2, the third segment. An index past the end leaves the segment
		/// unset, and the ID then goes to the fallback below.
		/// </summary>
		internal SegmentInfo GetSegment(int IDProduct)
		{
			SegmentInfo segment = null;
			if (IDProduct <= 0)
				return null;

			if (this._isCalculable && this._segmentSize > 0)
			{
				// for properly created segments
				int i = (IDProduct - this.MinID) / this._segmentSize;
				if (i < this._segments.Count)
					segment = this._segments[i];
			}
			else if (this._segments.Count < 30)
			{
				// for small segment count
				for (int i = 0; i < this._segments.Count; i++)
				{
					SegmentInfo seg = this._segments[i];
					if(seg.Contains(IDProduct))
					{
						return seg;
					}
				}
			}
			else
			{
				// for unprepared segments
				segment = this.findSegmentBinary(IDProduct);
			}
			// An ID beyond the last segment gets a new segment that is not added to the list. It
			// starts at last.MaxID+1 and spans 100 IDs, stretched to reach the ID. For example,
			// with last.MaxID=5000, ID 5050 gives 5001-5100 and ID 5300 gives 5001-5300. Its
			// SegmentID is 0 and it has no bind usage. Any other miss throws.
			if (segment == null)
			{
				if(this._segments.Count > 0)
				{
					SegmentInfo last = this._segments[this._segments.Count-1];
					if (IDProduct > last.MaxID)
					{
						SegmentInfo newSegment = new SegmentInfo();
						newSegment.MinID = last.MaxID + 1;
						newSegment.MaxID = last.MaxID + MAXSEGMENTSIZE;
						if (IDProduct > newSegment.MaxID)
							newSegment.MaxID = IDProduct;
						return newSegment;
					}
				}
				throw new Exception("Segment for IDProduct=" + IDProduct+" not found");
			}
			return segment;
		}

		/// <summary>
		/// The bounds move to the midpoint segment itself rather than one past it. Once the
		/// midpoint hits a bound, that segment is checked directly and the bound steps inward by
		/// one; the search gives null when the range closes without a match. For example, with 10
		/// segments and the ID in segment 7, the midpoints are 4, 6 and 7.
		/// </summary>
		private SegmentInfo findSegmentBinary(int IDProduct)
		{
			bool notFound = false;
			int minIndex = 0;
			int maxIndex = this._segments.Count - 1;
			int lastIndex = maxIndex;
			while (!notFound)
			{
				MinMax mm = new MinMax(minIndex, maxIndex);
				int i = mm.Split();
				if (i == minIndex || i == maxIndex || minIndex == maxIndex)
				{
					notFound = true;
					SegmentInfo si = this._segments[i];
					if (si.Contains(IDProduct))
					{
						return si;
					}
					else
					{
						if (minIndex == maxIndex)
							return null;
						else if (i == minIndex)
						{
							if (minIndex < lastIndex)
								minIndex++;
							else
								break;
						}
						else
						{
							if (maxIndex > 0)
								maxIndex--;
							else
								break;
						}
						notFound = false;
					}
				}
				else
				{
					SegmentInfo si = this._segments[i];
					if (IDProduct < si.MinID)
						maxIndex = i;
					else if (IDProduct > si.MaxID)
						minIndex = i;
					else if (si.Contains(IDProduct))
					{
						return si;
					}
					else
						return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Holds a pair of indices. Split returns their midpoint rounded down, so (6,9) gives 7.
		/// </summary>
		internal class MinMax
		{
			public int minIndex;
			public int maxIndex;
			public MinMax(int i1, int i2)
			{
				this.minIndex = i1;
				this.maxIndex = i2;
			}
			public int Split()
			{
				return (this.minIndex + this.maxIndex) / 2;
			}
		}
	}
}
