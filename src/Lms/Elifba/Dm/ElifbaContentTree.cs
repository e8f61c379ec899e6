/*
 * Builds the chapter tree for one LMS name, creating each chapter as an EbLessonModel, and passes
 * those chapters to ElifbaDataXmlParser.ParseAs. GetPageModel fetches a page model of one exact
 * type from the current chapter.
 */
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;

namespace Lms.Elifba.Dm
{
	public class ElifbaContentTree : LmsContentTree
	{
		public  ElifbaContentTree(LmsName name) : base(name)
		{
			var parser = new ElifbaDataXmlParser( );
			 var list=  chapters.Cast<EbLessonModel>().ToList( );
			parser.ParseAs(list );
		}

		public override LmsContentChapter CreateChapter(SceneGroupDm _groupDm)
		{
			return new EbLessonModel(_groupDm, lmsName);
		}

		public override void Destroy()
		{
			base.Destroy();
		}

		public static T GetPageModel<T>() where  T:EbPageBaseModel
		{
			EbLessonModel dma = LmsDataService.ins.currChapter as EbLessonModel;
			// The type match is exact, so subclasses of T don't count, and more than one match
			// throws.
			var target = dma.pageModelList.SingleOrDefault(x => x.GetType() == typeof(T));
			return (T) target;
		}

		public override float GetCompletedRatio( )
		{
           return base.GetCompletedRatio();
		}
	}

   
}
