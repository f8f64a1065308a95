/*
 * Builds a string SEO schema from site settings and content metadata.
 */
using Tallabex.Cms.Models;
using Tallabex.Cms.Sites;

namespace Tallabex.GuestPortal.Services
{
	public interface ISeoSchemaService
	{
		public string GetSeoSchema(HospitalitySiteDto site, IMetaDto content);
	}
}
